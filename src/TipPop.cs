/*
 * Displays short messages. The two-argument form hands the text to a toast call, while the
 * three-argument form spawns a floating tip prefab at a given position. Awake stores the latest
 * instance, which ShowFull uses.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class TipPop : MonoBehaviour {
    public GameObject fullTip;
	private static TipPop instance;
	public static TipPop Instance
	{
		get { return instance; }
	}


	void Awake()
	{
		instance = this;
	}

	static Text text;

	public static void GenerateTip (string str, float time) {
        YomobGame.ShowSingleToast(str);
	}


    public static void GenerateTip (string str, float time, Vector3 pos) {
        GameObject go = Instantiate (Resources.Load ("tip") as GameObject, GameObject.Find("Canvas").transform);
         go.transform.position = pos;
         Text text = go.GetComponentInChildren<Text> ();
         text.text = str;
         text.transform.DOScale (1.1f, time);
         // The text grows to 1.1 and rises 100 units over the given time, then its parent object
         // is destroyed.
         text.transform.DOLocalMove (Vector3.up * 100f, time).OnComplete (() => {
             Destroy (text.transform.parent.gameObject);
         });
         
    }

    public void ShowFull () {
        fullTip.SetActive(true);
        
    }

}
