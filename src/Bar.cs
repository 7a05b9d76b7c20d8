/*
 * Progress bar that shows an integer Fill out of total, either by activating the first Fill child
 * backgrounds or by narrowing a tiled image's width in proportion.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bar : MonoBehaviour {

	public enum Type{LayoutGroup, Tiled}
	public Type type;
	[SerializeField]
	private int fill;
	public int total = 10;

	public GameObject[] childsBgs;

	public Image onTiles;
	private Vector2 originSize;
	private Rect originRect;

	public int Fill { 
		get{
			return fill;
		}
		set {
			fill = value;
			switch(type){
				case Type.LayoutGroup:
				for(int i = 0; i < childsBgs.Length; i++)
				{
					// Children at indices below fill are shown; for example, fill 3 turns on
					// elements 0 to 2.
					childsBgs[i].SetActive(i < fill);
				}
				break;
				case Type.Tiled:
				Vector2 newSize = originSize; 
				// Width scales linearly; for example, an original width of 200 with fill 3 of
				// total 10 gives 60.
				newSize.x = originSize.x * fill / total;
				onTiles.rectTransform.sizeDelta = newSize;
				break;
			}
		}
	}

	// Use this for initialization
	void Start () {
		if (type == Type.Tiled) {
			// The original size must be captured before Fill is first set, because the Tiled case
			// scales from it.
			originSize = onTiles.rectTransform.sizeDelta;
		}
		Fill = 0;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

}
