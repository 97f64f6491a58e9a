/*
 * Debris burst that thins its children at random on Awake and removes itself three seconds after
 * Start.
 */
using UnityEngine;

public class PiecesScript : MonoBehaviour {

	void Awake ()
    {
        // уничтожаем кусочки
        DestroyCouplePieces();
	}
	
    private void Start()
    {
        //уничтожаем за 3 секунды
        Destroy(gameObject, 3f);
    }

    // уничтожем случайные кусочки
    private void DestroyCouplePieces()
    {
        // Destroy is deferred, so indices stay fixed. The first two children and the last child
        // always survive.
        for (int i = 2; i < transform.childCount-1; i++)
        {
            if (Random.Range(0, 2) == 0)
                Destroy(transform.GetChild(i).gameObject);
        }
    }
}
