/*
 * Runs a loading screen between scenes. The static LoadScene stores the target scene name and
 * opens the loading scene. That scene's Start begins an async load of the target and holds back
 * activation. Update fills the bar from the system-file load index and the async progress. It lets
 * the target scene activate once at least three seconds have passed and the bar reads full. The
 * tip text is chosen once, after tip data has arrived.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using HS;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class LoadingUI:BaseUI
{
	static public string nextScene;
	static public string loadSceneStr="LoadScene";
	AsyncOperation async;

	float process;

	private Image loadingSlider;
	private Text loadingTips;
	private int loadingSpeed=1;

    

	List<String> loadingTipsList=new List<string>();
	
	void Awake()
	{

		GameCache.GetInstance();
		UIManage.GetInstance();
		loadingTips=transform.Find("TipsBanner/Tips").GetComponent<Text>();
		loadingSlider=this.transform.Find("Loading").GetComponent<Image>();
        
		
		loadingSlider.fillAmount=0;
		loadingTips.text=string.Empty;
        
        
    }

	bool isLoadFinishLoadText;
	private float timer=3;
	void SetTipsText()
	{
		// When entering a game, a fixed tip is keyed by game mode; any other mode leaves the text
		// unchanged.
		if(GameCache.GetInstance().IntoGame)
		{
			switch (CreateGame.GameMode)
			{
				case(ConstData.GameMode.Solo):
					loadingTips.text=GameCache.GetInstance().TipsData[28].Desc;
					break;
				case(ConstData.GameMode.Normal):
					loadingTips.text=GameCache.GetInstance().TipsData[27].Desc;
					break;
				case(ConstData.GameMode.Chicken):
					loadingTips.text=GameCache.GetInstance().TipsData[29].Desc;
					break;
				default:
					break;
			}
		}
		else
		{
			// Random.Range with ints excludes the upper bound, so any index from 0 to Count-1 can
			// be picked.
			loadingTips.text=loadingTipsList[UnityEngine.Random.Range(0,loadingTipsList.Count)];
		}

		
	}

	void Start()
	{
		// The async load starts only when this runs inside the loading scene itself.
		if(SceneManager.GetActiveScene().name==loadSceneStr)
		{
			timer=3;
			StartCoroutine(AsyncLoading());	
		}
		

	}

	void Update()
	{
		
		if(!isLoadFinishLoadText && GameCache.GetInstance().TipsData.Count>0)
		{
			foreach (var item in GameCache.GetInstance().TipsData.Values)
			{
				if(item.Type==(int)ConstData.TipsTextType.LoadText)
				{
					loadingTipsList.Add(item.Desc);
				}
			}
            
			SetTipsText();
			isLoadFinishLoadText=true;
		}
		timer-=Time.deltaTime;

		process=LoadSystemFile.GetInstance().Index/GameCache.GetInstance().maxIdx; 
		// While activation is held, Unity reports load progress no higher than 0.9, so reaching
		// 0.9 counts as finished.
		if(async.progress>=0.9f)
		{
			process=1;
		}
		if(process!=loadingSlider.fillAmount)
		{
			// Each frame the bar eases toward the target by deltaTime times the speed, then snaps
			// once within 0.1, so it can reach exactly 1.
			loadingSlider.fillAmount=Mathf.Lerp(loadingSlider.fillAmount, process, Time.deltaTime * loadingSpeed);
			if(Mathf.Abs(loadingSlider.fillAmount-process)<0.1)
			{
				loadingSlider.fillAmount=process;
			}
		}
		// Example: a fill of 0.999 gives (int)99.9 = 99, so the bar must sit exactly at 1, which
		// the snap ensures.
		if(timer<=0 && (int)(loadingSlider.fillAmount*100) ==100)
		{
			async.allowSceneActivation = true;
		}
	}
	

	IEnumerator AsyncLoading()
	{
		async=SceneManager.LoadSceneAsync(nextScene);
		// Keeps the loaded scene inactive until Update sets this flag.
		async.allowSceneActivation=false;
		yield return async;
	}


	public override void OnEnter()
	{

	}
	public override void OnExit()
	{
		
		SceneManager.UnloadSceneAsync(loadSceneStr);
		
		
	}
	public override void ShowUI()
	{

	}

	public override void HideUI()
	{
		
	}
	static public void LoadScene(string next)
	{
		nextScene=next;
		SceneManager.LoadScene(loadSceneStr);
		
		
	}
}
