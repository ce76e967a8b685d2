using UnityEngine;
using System.Collections.Generic;

public class MyDebug : MonoBehaviour
{
	public  static List<string> messages = new List<string> ();   // messages debugged
	public  static List<string> names = new List<string> ();   // variable's name
	public  static bool isShow = false;   // is debug comment show or not

	private Vector2 ScrollPos;   // scroll position

	void OnGUI ()
	{
		// Nothing is drawn while hidden; Add still records messages.
		if (!isShow) {
			return;
		}

		// screen size
		int width=0;
		int height=0;

		// get screen size
		if (ShowFPS.IsChangeRatio) {
			width = GameAccountCahche.GetInstance().GameCacheInfo.width;
			height = GameAccountCahche.GetInstance().GameCacheInfo.height;
		} else {
			width = Screen.width;
			height = Screen.height;
		}

		// start scroll view
		// Magic Number 600
		ScrollPos = GUI.BeginScrollView (new Rect (0,  30, 600 * (width / 720.0f), height), ScrollPos, new Rect (0, 0, width, 100000));

		// draw margin
		float value = 0;

		// Index i matches in both lists because Add appends to each.
		for (int i = 0; i < names.Count; i ++) {

			// set contents of the view "name : message"
			GUIContent content = new GUIContent ();

			content.text = names [i] + " : " + messages [i];

			// margin style
			GUIStyle style = new GUIStyle ();

			// Scaled width, e.g. 1440 wide gives 1200. fontSize below uses integer division: 1080
			// gives 40, under 720 gives 0.
			style.fixedWidth = 600 * (width / 720.0f);
			style.wordWrap = true;
			// style font size ajust
			style.fontSize = 40 * (width / 720);

			// line height
			float h = style.CalcHeight (content, 600 * (width / 720.0f));


			//Magic Number 600
			GUI.Label(new Rect( 0 , value , 600 * (width / 720.0f) , h) , content , style);

			// Stack labels by accumulating their heights.
			value += h;
		}

		// end scroll view
		GUI.EndScrollView ();
	}

	public static void Add(string name , string message){
		names.Add (name);
		messages.Add (message);
	}
}
