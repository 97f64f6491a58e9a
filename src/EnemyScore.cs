/*
 * Shows a score label with a random tilt, offset and colour, all set once in Start from score and
 * myPos, so both must be assigned before Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyScore : MonoBehaviour {

	Text text;
	string temp;
	[HideInInspector]
	public string score;
	[Header("Red")]
	[Range(0,256)]
	public int minRed;
	[Range(0,256)]
	public int maxRed = 256;
	[Header("Green")]
	[Range(0,256)]
	public int minGreen;
	[Range(0,256)]
	public int maxGreen = 256;
	[Header("Blue")]
	[Range(0,256)]
	public int minBlue;
	[Range(0,256)]
	public int maxBlue = 256;
	[Header("Rotation")]
	public float minRotation = -15;
	public float maxRotation = 15;
	[Header("Displacement")]
	public float x = 0.5f;
	public float y = 0.5f;
	[Header("Position")]
	[HideInInspector]
	public Vector3 myPos;
	RectTransform rect;

	// Use this for initialization
	void Awake () {
		rect = gameObject.GetComponent<RectTransform>();
		text = transform.GetChild(0).gameObject.GetComponent<Text>();
	}

	void Start () {
		rect.rotation = Quaternion.Euler(0, 0, Random.Range(minRotation, maxRotation));
		// The random offset is only ever added, moving the label up and right of myPos by up to x
		// and y.
		rect.position = new Vector3(myPos.x + Random.Range(0, x), myPos.y + Random.Range(0, y), myPos.z);
		text.text = score;
		// Integer Random.Range excludes its maximum, so the default 256 yields 0 to 255, which
		// dividing by 255 maps onto 0 to 1.
		text.color = new Color((float) Random.Range(minRed, maxRed)/255,
								(float) Random.Range(minGreen, maxGreen)/255,
								(float) Random.Range(minBlue, maxBlue)/255);
	}

	// Update is called once per frame
	void Update () {

	}

	void DestroySelf() {
		Destroy(gameObject);
	}
}
