/*
 * Collects name and message pairs in static lists and shows them as one text block in scroll-view
 * and button prefabs placed under the UI canvas. Setting IsShow true instantiates the prefabs once
 * and afterwards only toggles them active, while the button's listener hides both. The text is
 * rebuilt only when IsShow is set true, so messages added later appear on the next show.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ShowDebug : MonoBehaviour {

	//プレファブ
	public GameObject scrollViewPrefab;
	public GameObject debugBtnPrefab;
    //インスタンスしたプレファブ
    GameObject instanceScrollView;
    GameObject instanceBtn;
    //set用のtext
    static Text text;
    public static List<string> messages = new List<string>();   // messages debugged
    public static List<string> names = new List<string>();   // variable's name
	bool isShow;//true のときはプレファブを表示　、falseのときは非表示
	public bool IsShow{
		get{
			return isShow;
		}
		set{
			isShow = value;
			if (isShow) {
				if (instanceScrollView == null && instanceBtn == null) {//オブジェクトをインスタンス
					instanceScrollView = Instantiate (scrollViewPrefab)as GameObject;
					instanceBtn = Instantiate (debugBtnPrefab)as GameObject; 
					instanceScrollView.transform.SetParent (GameObject.Find (ConstData.UICanvas).transform, false);
					instanceBtn.transform.SetParent (GameObject.Find (ConstData.UICanvas).transform, false);

					//ボタンの呼び出してときにプレファブを非表示にする
					instanceBtn.GetComponent <Button> ().onClick.AddListener (() => {
						instanceScrollView.SetActive (false);
						instanceBtn.SetActive (false);
					});
					//表示させるテキスト
					text = instanceScrollView.GetComponentInChildren<Text> ();
					UpdateText ();
				} else {//シーン移動などで、prefabはすでに作られているときの処理
					instanceScrollView.SetActive (true);
					instanceBtn.SetActive (true);
					UpdateText ();
				}
			} else {
				if (instanceScrollView != null &&instanceBtn != null ) {
					instanceScrollView.SetActive (false);
					instanceBtn.SetActive (false);
				}
			}
		}
	}
    /// <summary>
    /// Rebuilds the text from scratch, one name:message line per pair, and returns early until the
    /// prefab's Text has been found.
    /// </summary>
    void UpdateText(){
        if (text == null) {
            return;
        }
        //クリア
        text.text = string.Empty;
		//　テキストにセット
		for (int i = 0; i < names.Count; i++) {
			text.text += names [i] + ":" + messages [i] + "\n";
		}
	}
    ///デバッグメッセージとその名前を追加
    public static void Add(string name, string message)
    {
        // Both lists are read by the same index, so they must grow together.
        names.Add(name);
        messages.Add(message);
    }
}
