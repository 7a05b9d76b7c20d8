/*
 * Text label that shows scores, crystals or xp every frame. It reads from GameManager when the
 * scene has one and from MenuManager otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LANRIDOR
{
	public class CounterUpdater : MonoBehaviour
	{
		public CounterType counterType;

		private MenuManager mm;
		private GameManager gm;
		private bool isGame;
		private Text text;


		void Start ()
		{
			mm = FindObjectOfType<MenuManager> ();
			gm = FindObjectOfType<GameManager> ();
			// The choice between game and menu source is made once, at Start.
			if (gm != null) {
				isGame = true;
			}
			text = GetComponent<Text> ();
		}

		void Update ()
		{
			if (counterType == CounterType.Scores) {
				text.text = isGame ? gm.scores.ToString () : mm.scores.ToString ();
			} else if (counterType == CounterType.Crystals) {
				text.text = isGame ? gm.crystals.ToString () : mm.crystals.ToString ();
			} else if (counterType == CounterType.Xp) {
				text.text = isGame ? gm.xp.ToString () : mm.xp.ToString ();
			}
		}
	}
}
