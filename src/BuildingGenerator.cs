/*
 * Builds randomised building silhouettes by stacking prefab pieces upward under a new empty parent
 * GameObject. Each piece is placed at a running height, yPos, and then raises it by its sprite's
 * height, so the pieces touch without gaps. Skyscrapers walk through a type's ordered level parts,
 * repeating each a random number of times. Middle houses put a random floor and a splitter on each
 * floor, with a roof on top. The Mid variants dim every sprite to the brightness grey, move it to
 * the "Midground" sorting layer and add MidgroundController instead of ForegroundController.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

public class BuildingGenerator : MonoBehaviour
{
    /// <summary>
    /// Start fills this only while it is empty, so the first generator to run Start keeps the slot.
    /// </summary>
    public static BuildingGenerator instance;
    // Tipuri de cladiri. Rar vor fi spawnate prefab-uri diferite in mortul clasei.

    [Header("Prefabs")]
    public SkyscraperType[] skyscrapers;

    /// <summary>
    /// Each middle house picks one of these types, and every floor below its roof comes from that
    /// type's parts.
    /// </summary>
    public MiddleHouseType[] middleHouses;
    /// <summary>
    /// One splitter goes above every middle-house floor, picked from this shared list whatever the
    /// house type.
    /// </summary>
    public GameObject[] spliters;

    /// <summary>
    /// Always the top piece of a middle house.
    /// </summary>
    public GameObject[] roofs;

    [Header("Middle Houses")]
    //Limite de inaltime la cladirile medii.
    public int midMinHeight = 2;

    /// <summary>
    /// Inclusive, because callers add 1 for Random.Range, and the roof counts as one of these
    /// floors.
    /// </summary>
    public int midMaxHeight = 5;

    /// <summary>
    /// Used as the R, G and B of the tint for midground buildings; a sprite's colour multiplies its
    /// texture, so 0.1 leaves about 10% of the original brightness.
    /// </summary>
    [Header("Mid layer settings")]
    public float brightness = 0.1f;

    /// <summary>
    /// The chance that each decoration child is switched off in CreateMiddle.
    /// </summary>
    [Header("Decorations off")]
    public float offChance = 0.8f;

    // Use this for initialization
    private void Start()
    {
        // Later generators leave the first one in place.
        if (instance == null)
        {
            instance = this;
        }
    }

    //Asa cum ii spune numele...
    public GameObject CreateSkyscraper(Vector3 position)
    {
        int skyscraperIndex = Random.Range(0, skyscrapers.Length);

        // The integer Random.Range excludes its maximum, so minHeight 4 and maxHeight 8 give at
        // most 4 to 7 pieces.
        int skyscraperHeight = Random.Range(skyscrapers[skyscraperIndex].minHeight, skyscrapers[skyscraperIndex].maxHeight);

        GameObject skyscraper = new GameObject("Skyscraper");
        skyscraper.transform.position = position;

        float yPos = 0f;

        //Elementele unui etaj

        int indexPerLevel = 0;
        // A value from 0 to maxPerLevel - 1; the current part repeats cntPerLevel + 1 times before
        // the next part starts.
        int cntPerLevel = Random.Range(0, skyscrapers[skyscraperIndex].maxPerLevel);
        int partIndex = 0;
        for (int i = 1; i <= skyscraperHeight; ++i)
        {
            //Instantiem foarte natural partea aleatoare a etajului si apoi facem variatii pentru a nu fi toata cladirea la fel.
            GameObject builder;
            builder = Instantiate(skyscrapers[skyscraperIndex].level[partIndex], skyscraper.transform);

            //Verificam inaltimea obiectului si mutam punctul de unde incepe obiectul urmator.
            builder.transform.localPosition = new Vector3(0f, yPos, 0f);

            // The height comes from the piece's first child; a piece without a SpriteRenderer
            // there adds no height, so the next piece starts at the same yPos.
            SpriteRenderer sr = builder.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();

            if (sr != null)
            {
                yPos += sr.bounds.size.y;
            }

            indexPerLevel++;

            // The part at spawnOnceIndex is placed once, then the next part starts straight away
            // with a new repeat count.
            if (partIndex == skyscrapers[skyscraperIndex].spawnOnceIndex)
            {
                indexPerLevel = 0;
                cntPerLevel = Random.Range(0, skyscrapers[skyscraperIndex].maxPerLevel);
                partIndex++;
            }

            //Ultima parte o bagam neaparat.
            if (partIndex == skyscrapers[skyscraperIndex].level.Length - 1 && indexPerLevel > 0)
            {
                // Once the last level part has been placed once, the loop stops, so the top piece
                // appears once and may end the building before skyscraperHeight pieces.
                break;
            }

            //Procesul de generare dual.
            if (indexPerLevel > cntPerLevel && partIndex < skyscrapers[skyscraperIndex].level.Length - 1)
            {
                // This check runs after the break test, so when it moves to the last part,
                // indexPerLevel is 0 and the top piece is still placed on the next pass; for
                // example, cntPerLevel 2 places the current part three times before it moves on.
                indexPerLevel = 0;
                cntPerLevel = Random.Range(0, skyscrapers[skyscraperIndex].maxPerLevel);
                partIndex++;
            }
        }

        skyscraper.AddComponent<ForegroundController>();

        return skyscraper;
    }

    public GameObject CreateMidSkyscraper(Vector3 position)
    {
        // The same grey is given to every piece, which darkens the sprites for the midground.
        Color color = new Color(brightness, brightness, brightness, 1);

        int skyscraperIndex = Random.Range(0, skyscrapers.Length);

        int skyscraperHeight = Random.Range(skyscrapers[skyscraperIndex].minHeight, skyscrapers[skyscraperIndex].maxHeight);

        GameObject skyscraper = new GameObject("MidSkyscraper");
        skyscraper.transform.position = position;

        float yPos = 0f;

        //Elementele unui etaj

        int indexPerLevel = 0;
        int cntPerLevel = Random.Range(0, skyscrapers[skyscraperIndex].maxPerLevel);
        int partIndex = 0;
        for (int i = 1; i <= skyscraperHeight; ++i)
        {
            //Instantiem foarte natural partea aleatoare a etajului si apoi facem variatii pentru a nu fi toata cladirea la fel.
            GameObject builder;
            builder = Instantiate(skyscrapers[skyscraperIndex].level[partIndex], skyscraper.transform);

            //Verificam inaltimea obiectului si mutam punctul de unde incepe obiectul urmator.
            builder.transform.localPosition = new Vector3(0f, yPos, 0f);

            SpriteRenderer sr = builder.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>();

            if (sr != null)
            {
                // Putting pieces on the Midground sorting layer draws them apart from the
                // foreground buildings; height is still measured after the colour change, which
                // does not affect bounds.
                sr.sortingLayerName = "Midground";
                sr.color = color;
                yPos += sr.bounds.size.y;
            }

            indexPerLevel++;

            if (partIndex == skyscrapers[skyscraperIndex].spawnOnceIndex)
            {
                indexPerLevel = 0;
                partIndex++;
                cntPerLevel = Random.Range(0, skyscrapers[skyscraperIndex].maxPerLevel);
            }

            //Ultima parte o bagam neaparat.
            if (partIndex == skyscrapers[skyscraperIndex].level.Length - 1 && indexPerLevel > 0)
            {
                break;
            }

            //Procesul de generare dual.
            if (indexPerLevel > cntPerLevel && partIndex < skyscrapers[skyscraperIndex].level.Length - 1)
            {
                indexPerLevel = 0;
                cntPerLevel = Random.Range(0, skyscrapers[skyscraperIndex].maxPerLevel);
                partIndex++;
            }
        }

        skyscraper.AddComponent<MidgroundController>();

        // Halves the building after stacking; the child local positions scale with the parent, so
        // the pieces still touch.
        skyscraper.transform.localScale = new Vector3(0.5f, 0.5f, 0);
        return skyscraper;
    }

    //Cladirile medii. Rar pareti care ies spre exterior, cu geamuri si usi, fara balcoane.
    public GameObject CreateMiddle(Vector3 position)
    {
        // With the defaults 2 and 5, this gives 2 to 5 floors, the roof included.
        int height = Random.Range(midMinHeight, midMaxHeight + 1);

        GameObject middle = new GameObject("MidBuilding");
        middle.transform.position = position;
        GameObject newObject;
        float yPos = 0.0f;

        //Pentru fiecare etaj, in afara de roof se vor aplica 2 obiecte. Acestea pot fi un perete in sine,
        //sau un perete mai special (geam, usa, balcon, fereastra)
        int typeIndex = Random.Range(0, middleHouses.Length);
        // typeIndex is fixed before the loop, so all floors share one type; height 3 gives two
        // floor-and-splitter pairs and then a roof, five pieces in all.
        for (int i = 1; i <= height; ++i)
        {
            //Pentru ultimul etaj folosim placa cladirii special creata pentru ea. Pentru celelalte se alege in mod aleator.
            if (i < height)
            {
                int partIndex = Random.Range(0, middleHouses[typeIndex].parts.Length);
                newObject = Instantiate(middleHouses[typeIndex].parts[partIndex], middle.transform);
                newObject.transform.localPosition = new Vector3(0f, yPos, 0.0f);
                // A piece's first child holds its optional decorations, one per grandchild.
                GameObject specialDecorations = newObject.transform.GetChild(0).gameObject;
                if (specialDecorations.transform.childCount > 0)
                {
                    for (int j = 0; j < specialDecorations.transform.childCount; ++j)
                    {
                        float power = Random.Range(0, 1f);
                        // With offChance 0.8, each decoration stays visible about one time in
                        // five, chosen separately for each one.
                        if (power <= offChance)
                        {
                            specialDecorations.transform.GetChild(j).gameObject.SetActive(false);
                        }
                    }
                }

                // Here the renderer is read from the prefab root without a null check, so every
                // part, splitter and roof root is expected to have one.
                SpriteRenderer sr = newObject.GetComponent<SpriteRenderer>();
                yPos += sr.bounds.size.y;

                // The splitter sits right on top of the floor just placed, and its height is added
                // as well.
                partIndex = Random.Range(0, spliters.Length);
                newObject = Instantiate(spliters[partIndex], middle.transform);
                newObject.transform.localPosition = new Vector3(0f, yPos, 0);
                sr = newObject.GetComponent<SpriteRenderer>();
                newObject.transform.localPosition = new Vector3(0f, yPos, 0);
                yPos += sr.bounds.size.y;
            }
            else
            {
                // The roof takes the last floor, so it comes last in every middle house.
                int roofIndex = Random.Range(0, roofs.Length);
                newObject = Instantiate(roofs[roofIndex], middle.transform);
                newObject.transform.localPosition = new Vector3(0f, yPos, 0);
                SpriteRenderer sr = newObject.GetComponent<SpriteRenderer>();

                GameObject specialDecorations = newObject.transform.GetChild(0).gameObject;
                if (specialDecorations.transform.childCount > 0)
                {
                    for (int j = 0; j < specialDecorations.transform.childCount; ++j)
                    {
                        float power = Random.Range(0, 1f);
                        if (power <= offChance)
                        {
                            specialDecorations.transform.GetChild(j).gameObject.SetActive(false);
                        }
                    }
                }
                // The roof's height is still added, though nothing is placed above it.
                yPos += sr.bounds.size.y;
            }
        }

        middle.name = "MidBuilding";
        middle.AddComponent<ForegroundController>();

        return middle;
    }

    public GameObject CreateMidMiddle(Vector3 position)
    {
        // Same grey tint as CreateMidSkyscraper.
        Color color = new Color(brightness, brightness, brightness, 1);

        int height = Random.Range(midMinHeight, midMaxHeight + 1);

        GameObject middle = new GameObject("MidMidBuilding");
        middle.transform.position = position;
        GameObject newObject;
        float yPos = 0.0f;

        // As in CreateMiddle, one type serves every floor of this building.
        int typeIndex = Random.Range(0, middleHouses.Length);

        for (int i = 1; i <= height; ++i)
        {
            if (i < height)
            {
                int partIndex = Random.Range(0, middleHouses[typeIndex].parts.Length);
                newObject = Instantiate(middleHouses[typeIndex].parts[partIndex], middle.transform);
                newObject.transform.localPosition = new Vector3(0f, yPos, 0.0f);

                SpriteRenderer sr = newObject.GetComponent<SpriteRenderer>();

                if (sr != null)
                {
                    sr.sortingLayerName = "Midground";
                    sr.color = color;
                    yPos += sr.bounds.size.y;
                }

                //Disable windows for the background thing
                newObject.transform.GetChild(0).gameObject.active = false;
                // The floor's first child was switched off just above, so midground houses hide
                // all decorations whatever offChance is; the splitter itself is not changed.
                partIndex = Random.Range(0, spliters.Length);
                newObject = Instantiate(spliters[partIndex], middle.transform);
                newObject.transform.localPosition = new Vector3(0f, yPos, 0);

                sr = newObject.GetComponent<SpriteRenderer>();
                newObject.transform.localPosition = new Vector3(0f, yPos, 0);

                if (sr != null)
                {
                    sr.sortingLayerName = "Midground";
                    sr.color = color;
                    yPos += sr.bounds.size.y;
                }
            }
            else
            {
                int roofIndex = Random.Range(0, roofs.Length);
                newObject = Instantiate(roofs[roofIndex], middle.transform);
                newObject.transform.localPosition = new Vector3(0f, yPos, 0);
                SpriteRenderer sr = newObject.GetComponent<SpriteRenderer>();

                if (sr != null)
                {
                    sr.sortingLayerName = "Midground";
                    sr.color = color;
                    yPos += sr.bounds.size.y;
                }
                // Roof decorations are hidden for midground houses too.
                newObject.transform.GetChild(0).gameObject.active = false;
            }
        }
        // Unlike CreateMidSkyscraper, this building keeps full scale.
        middle.AddComponent<MidgroundController>();
        return middle;
    }

    //Pentru zgarie-nori normali
    [System.Serializable]
    public class SkyscraperType
    {
        /// <summary>
        /// Label only; nothing in this generator reads it.
        /// </summary>
        public string name;
        /// <summary>
        /// Ordered bottom to top; the last entry is the top piece, placed at most once.
        /// </summary>
        public GameObject[] level;
        /// <summary>
        /// Inclusive lower bound on the number of pieces.
        /// </summary>
        public int minHeight;
        /// <summary>
        /// Exclusive upper bound on the number of pieces.
        /// </summary>
        public int maxHeight;
        /// <summary>
        /// Exclusive upper bound for the random repeat count of each part.
        /// </summary>
        public int maxPerLevel;
        /// <summary>
        /// Index of the level part that is never repeated.
        /// </summary>
        public int spawnOnceIndex;
    }

    [System.Serializable]
    public class MiddleHouseType
    {
        public string name;
        /// <summary>
        /// Floor pieces with a SpriteRenderer on the root and decorations under the first child.
        /// </summary>
        public GameObject[] parts;
    }
}
