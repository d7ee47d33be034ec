/*
 * Re-lays out the GridLayoutGroup every frame from the child count: even counts get 2 columns of
 * 300 cells, odd counts of 3 or more get 3 columns of 200 cells, and a single child keeps the
 * current settings.
 */
using UnityEngine;
using UnityEngine.UI;
public class GridManager : MonoBehaviour
{
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        if (gameObject.transform.childCount % 2 == 0)
        {
            gameObject.GetComponent<GridLayoutGroup>().constraintCount = 2;
            gameObject.GetComponent<GridLayoutGroup>().cellSize = new Vector2(300,300);
            gameObject.GetComponent<GridLayoutGroup>().spacing = new Vector2(120,120);
        }
        if (gameObject.transform.childCount >= 3 && gameObject.transform.childCount % 2 != 0)
        {
            gameObject.GetComponent<GridLayoutGroup>().constraintCount = 3;
            gameObject.GetComponent<GridLayoutGroup>().cellSize = new Vector2(200, 200);
            gameObject.GetComponent<GridLayoutGroup>().spacing = new Vector2(40,120);
        }
    }
}
