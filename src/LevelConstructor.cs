/*
 * Builds the scrolling scenery as the level runs. Awake picks the prefab lists for the chosen
 * level type, and Start wraps each prefab in a Tile. Each frame Update adds at most one piece per
 * layer: the background, mountains and forest once, then midground and foreground buildings, their
 * "Env" layers, and clouds, each until its counter reaches its maximum. Each layer keeps an end
 * node, and the next piece goes at that node plus a random x gap. typeOfBuildings picks prefab
 * buildings (0) or ones built by BuildingGenerator (1 and 2).
 */
using UnityEngine;


public class LevelConstructor : MonoBehaviour
{
    [HideInInspector]
    public static LevelConstructor instance;

    [Header("Level")]
    public float cloudLineThickness = 4;
    public int maxNumberOfClouds = 50;
    public float cloudStep = 5;
    [HideInInspector]
    public int cloudsCounter = 0;
    /// <summary>
    /// Alpha bounds on a 0 to 255 scale; the values drawn are divided by 255 before use.
    /// </summary>
    public int minCloudTransparency = 50;
    public int maxCloudTransparency = 250;
    public GameObject[] bigClouds;
    public GameObject[] smallClouds;
    /// <summary>
    /// Where the next cloud goes; only its x grows.
    /// </summary>
    Vector3 cloudEndNode;
    public float cloudsSpawnHeight;
    public LevelType[] levelTypes;
    public int currentLevelType;

    [Header("Backround settings")]
    public GameObject back;
    Tile background;
    bool hasSpawnedBackground;
    public GameObject mountains;
    Tile mountainsTile;
    bool hasSpawnedMountains;
    public GameObject forest;
    Tile forestTile;
    bool hasSpawnedForest;

    [Header("Midground settings")]
    public float minDistanceMid;
    public float maxDistanceMid = 20;
    public int maxNumberOfMid = 8;
    [HideInInspector]
    public int midCounter = 0;
    GameObject[] mid;
    Tile[] midground;
    public float midgroundAdditionalHeight = 0.65f;
    GameObject midEndNode;

    [Header("Midground Env settings")]
    public float minDistanceMidEnv;
    public float maxDistanceMidEnv = 8;
    public int maxNumberOfMidEnv = 10;
    [HideInInspector]
    public int midEnvCounter = 0;
    GameObject[] midEnv;
    Tile[] midgroundEnv;
    public float midgroundAdditionalHeightEnv = 0.65f;
    GameObject midEnvEndNode;

    [Header("Foreground settings")]
    public float minDistanceFront;
    public float maxDistanceFront = 15;
    public int maxNumberOfFront = 5;
    [HideInInspector]
    public int frontCounter = 0;
    GameObject[] front;
    Tile[] foreground;
    GameObject frontEndNode;

    [Header("Foreground Env settings")]
    public float minDistanceFrontEnv;
    public float maxDistanceFrontEnv = 12;
    public int maxNumberOfFrontEnv = 9;
    [HideInInspector]
    public int frontEnvCounter = 0;
    GameObject[] frontEnv;
    Tile[] foregroundEnv;
    GameObject frontEnvEndNode;

    [Header("Type of building")]
    public int typeOfBuildings = 0;

    [Header("Middle-height buildings")]
    public float middleHeightBuildingSkyWidth = 6.2f;
    public float middleHeightBulidingMidWidth = 6.2f;

    [Header("Level bounds references")]
    [HideInInspector]
    public GameObject upperBound, lowerBound;

    [System.Serializable]
    public class Tile
    {
        public GameObject prefab;
        public Vector3 startNode;
        public Vector3 endNode;

        public Tile(GameObject _prefab)
        {
            prefab = _prefab;
            startNode = prefab.transform.position;
            endNode = prefab.transform.GetChild(0).transform.position;
        }
    }

    [System.Serializable]
    public class LevelType
    {
        public string typeName;
        public GameObject[] mid;
        public GameObject[] front;
        public GameObject[] midEnv;
        public GameObject[] frontEnv;
    }

    private void Awake()
    {
        if(instance == null)
        {
            instance = this;
        }
        // currentLevelType must be a valid index into levelTypes; a second instance still loads
        // these lists without taking over instance.
        mid = levelTypes[currentLevelType].mid;
        front = levelTypes[currentLevelType].front;
        midEnv = levelTypes[currentLevelType].midEnv;
        frontEnv = levelTypes[currentLevelType].frontEnv;
    }

    void Start()
    {
        background = new Tile(back);
        mountainsTile = new Tile(mountains);
        forestTile = new Tile(forest);

        midground = new Tile[mid.Length];
        for(int i = 0; i < mid.Length; i++)
        {
            midground[i] = new Tile(mid[i]);
        }

        foreground = new Tile[front.Length];
        for (int i = 0; i < front.Length; i++)
        {
            foreground[i] = new Tile(front[i]);
        }

        midgroundEnv = new Tile[midEnv.Length];
        for (int i = 0; i < midEnv.Length; i++)
        {
            midgroundEnv[i] = new Tile(midEnv[i]);
        }

        foregroundEnv = new Tile[frontEnv.Length];
        for (int i = 0; i < frontEnv.Length; i++)
        {
            foregroundEnv[i] = new Tile(frontEnv[i]);
        }

        // All four chains start at this object, so the first piece of each layer lands one random
        // gap to its right.
        midEndNode = this.gameObject;
        frontEndNode = this.gameObject;
        midEnvEndNode = this.gameObject;
        frontEnvEndNode = this.gameObject;

        // Clouds start at x = 0 and keep to cloudsSpawnHeight, give or take the random jitter.
        cloudEndNode = new Vector3(0, cloudsSpawnHeight, 0);
    }

    void Update()
    {
        SpawnBackground();
        SpawnMidground();
        SpawnForeground();
        SpawnClouds();
    }

    void SpawnBackground()
    {
        if (!hasSpawnedBackground)
        {
            // The back field now holds the spawned copy, so the bounds below read positions from
            // the instance in the scene.
            back = Instantiate(background.prefab, transform.position, Quaternion.identity);
            hasSpawnedBackground = true;

            lowerBound = new GameObject("Lower bound");
            upperBound = new GameObject("Upper bound");
            lowerBound.transform.position = back.transform.GetChild(2).gameObject.transform.position;
            upperBound.transform.position = back.transform.GetChild(1).gameObject.transform.position;

            // Resets the shared background count on BackgroundController when the level background
            // is created.
            BackgroundController.numberOfBacks = 0;
        }

        if (!hasSpawnedMountains)
        {
            Instantiate(mountainsTile.prefab, transform.position, Quaternion.identity);
            hasSpawnedMountains = true;
        }

        if (!hasSpawnedForest)
        {
            Instantiate(forestTile.prefab, transform.position, Quaternion.identity);
            hasSpawnedForest = true;
        }
    }

    void SpawnMidground()
    {
        //SPAWNS A NEW BACKGROUND BUILDING
        if (midEnvCounter < maxNumberOfMidEnv && typeOfBuildings == 0 && midgroundEnv.Length > 0)
        {
            GameObject env = Instantiate(midgroundEnv[Random.Range(0, midgroundEnv.Length)].prefab, midEnvEndNode.transform.position + new Vector3(Random.Range(minDistanceMidEnv, maxDistanceMidEnv), 0, 0), Quaternion.identity);
            // The spawned copy's first child becomes the end node, so the next piece is placed
            // from where this one ends.
            midEnvEndNode = env.transform.GetChild(0).gameObject;
            midEnvCounter++;
        }


        //SPAWN NORMAL BUILDINGS
        if (midCounter < maxNumberOfMid)
        {
            // If typeOfBuildings is none of 0, 1 or 2, or it is 0 and the list is empty, nothing
            // spawns and midCounter stays put.
            if (typeOfBuildings == 0 && midground.Length > 0)
            {
                //Spawns a new midground
                GameObject building = Instantiate(midground[Random.Range(0, midground.Length)].prefab, midEndNode.transform.position + new Vector3(Random.Range(minDistanceMid, maxDistanceMid), 0, 0), Quaternion.identity);
                midEndNode = building.transform.GetChild(0).gameObject;

                midCounter++;
            }
            //Middle-height buildings
            else if(typeOfBuildings == 1)
            {
                Vector3 pos = new Vector3(Random.Range(minDistanceMid, maxDistanceMid), 0, 0);
                GameObject b = BuildingGenerator.instance.CreateMidMiddle(midEndNode.transform.position + pos);
                midCounter++;

                midEndNode = new GameObject("Mid End Node");
                // Procedural buildings have no end child, so one is made at the building plus 6.2
                // units by default: a building at x = 20 gives an end node at 26.2, and the next
                // building goes one gap further.
                midEndNode.transform.position = b.transform.position + Vector3.right * middleHeightBuildingSkyWidth;
                // Parenting the node keeps it moving and going away with its building.
                midEndNode.transform.parent = b.transform;
            }
            //Skyscrapers
            else if(typeOfBuildings == 2)
            {
                Vector3 pos = new Vector3(Random.Range(minDistanceMid, maxDistanceMid), 0, 0);
                GameObject b = BuildingGenerator.instance.CreateMidSkyscraper(midEndNode.transform.position + pos);
                midCounter++;

                midEndNode = new GameObject("Mid End Node");
                midEndNode.transform.position = b.transform.position + Vector3.right * middleHeightBuildingSkyWidth;
                midEndNode.transform.parent = b.transform;
            }
        }
    }

    void SpawnForeground()
    {
        // Only type 0 uses the prefab list; types 1 and 2 build procedurally.
        if (frontCounter < maxNumberOfFront)
        {
            //Middle-height buildings
            if (typeOfBuildings == 1)
            {
                Vector3 pos = new Vector3(Random.Range(minDistanceFront, maxDistanceFront), 0, 0);
                // Same chaining as the midground, but through the foreground builders of
                // BuildingGenerator.
                GameObject b = BuildingGenerator.instance.CreateMiddle(frontEndNode.transform.position + pos);
                frontCounter++;

                frontEndNode = new GameObject("Front End Node");
                frontEndNode.transform.position = b.transform.position + Vector3.right * middleHeightBuildingSkyWidth;
                frontEndNode.transform.parent = b.transform;
            }
            //Very tall buildings
            else if(typeOfBuildings == 2)
            {
                Vector3 pos = new Vector3(Random.Range(minDistanceFront, maxDistanceFront), 0, 0);
                GameObject b = BuildingGenerator.instance.CreateSkyscraper(frontEndNode.transform.position + pos);
                frontCounter++;

                frontEndNode = new GameObject("Front End Node");
                frontEndNode.transform.position = b.transform.position + Vector3.right * middleHeightBuildingSkyWidth;
                frontEndNode.transform.parent = b.transform;
            }
            //Normal buildings
            else if(typeOfBuildings == 0 && foreground.Length > 0)
            {
                GameObject g = foreground[Random.Range(0, foreground.Length)].prefab;
                g  = Instantiate(g, frontEndNode.transform.position + new Vector3(Random.Range(minDistanceFront, maxDistanceFront), 0, 0), Quaternion.identity);
                // Like the midground, the next foreground piece follows on from the first child of
                // this copy.
                frontEndNode = g.transform.GetChild(0).gameObject;
                frontCounter++;
            }
        }


        // The foreground Env layer only spawns for prefab buildings (type 0), independently of the
        // building chain above.
        if (frontEnvCounter < maxNumberOfFrontEnv && typeOfBuildings == 0 && foregroundEnv.Length > 0)
        {
            GameObject g = foregroundEnv[Random.Range(0, foregroundEnv.Length)].prefab;
            g = Instantiate(g, frontEnvEndNode.transform.position + new Vector3(Random.Range(minDistanceFrontEnv, maxDistanceFrontEnv), 0, 0), Quaternion.identity);
            frontEnvEndNode = g.transform.GetChild(0).gameObject;
            frontEnvCounter++;
        }
    }

    void SpawnClouds()
    {
        if (cloudsCounter < maxNumberOfClouds)
        {
            GameObject cloudToSpawn;
            // Random.Range(0, 2) returns 0 or 1, so big and small clouds are equally likely.
            if (Random.Range(0, 2) == 1)
                cloudToSpawn = bigClouds[Random.Range(0, bigClouds.Length)];
            else
                cloudToSpawn = smallClouds[Random.Range(0, smallClouds.Length)];

            // Each cloud is shifted up or down by as much as cloudLineThickness around the line,
            // for example 4 units either way with the defaults.
            cloudToSpawn = Instantiate(cloudToSpawn, cloudEndNode + new Vector3(0, Random.Range(-cloudLineThickness, cloudLineThickness), 0), Quaternion.identity);
            SpriteRenderer s = cloudToSpawn.GetComponent<SpriteRenderer>();
            // With the defaults the drawn value is 50 to 249, so alpha runs from about 0.196 to
            // about 0.976.
            s.color = new Color(s.color.r, s.color.g, s.color.b, Random.Range(minCloudTransparency, maxCloudTransparency) / 255f);
            // The next cloud moves right by 0 to cloudStep units, and y goes back to
            // cloudsSpawnHeight so the jitter does not build up.
            cloudEndNode = new Vector3(cloudEndNode.x + Random.Range(0, cloudStep), cloudsSpawnHeight, 0);
            cloudsCounter++;
        }
    }
}
