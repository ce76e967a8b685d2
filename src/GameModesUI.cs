/*
 * Mode-selection popup in which each button in ModeList stands for the game mode with the same
 * index. Awake gives the current mode's button its selected sprite, shows the new badge when
 * needed and wires every button to ChangeGameMode. Choosing a mode swaps the sprites, stores the
 * mode in CreateGame.GameMode, refreshes StartUI and closes the popup. Close only plays a click,
 * restores StartUI's buttons and closes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameModesUI : MonoBehaviour
{
    public Button CloseBtn;
    /// <summary>
    /// Order matters: the list index is cast directly to ConstData.GameMode and is used to build
    /// sprite paths such as UI_GameM_btn_2_1.
    /// </summary>
    public List<Button> ModeList = new List<Button>();
    public GameObject NewObj;

    private void Awake()
    {
        CloseBtn.onClick.AddListener(OnClickClose);
        // Only the current mode's sprite is changed here; the other buttons keep the prefab's
        // sprite.
        ModeList[(int)CreateGame.GameMode].GetComponent<Image>().sprite = Resources.Load("UI/UI_GameM_btn_" + ((int)CreateGame.GameMode) + "_1", typeof(Sprite)) as Sprite;
        ModeList[(int)CreateGame.GameMode].GetComponent<Image>().SetNativeSize();
        // The "new" badge is shown until Chicken has been picked once.
        if (!GameAccountCahche.GetInstance().GameCacheInfo.IsShowModeNew)
        {
            NewObj.SetActive(true);
        }
        for (int i = 0; i < ModeList.Count; i++)
        {
            // Copying i gives each listener its own value. If the loop variable were captured
            // directly, every button would pass the final count.
            int index = i;
            ModeList[i].onClick.AddListener(() => { ChangeGameMode(index); });
        }
    }

    private void OnClickClose()
    {
        SoundManage.GetInstance().PlayerSound(gameObject, "Click1");
        StartUI.instance.ShowBtn();
        Destroy(gameObject);
    }

    public void ChangeGameMode(int index)
    {
        for (int i = 0; i < ModeList.Count; i++)
        {
            if (i == index)
            {
                SoundManage.GetInstance().PlayerSound(gameObject, "Click1");
                // The selected button uses the _1 sprite and the unselected ones use the _0
                // sprite, each resized to its native size.
                ModeList[i].GetComponent<Image>().sprite = Resources.Load("UI/UI_GameM_btn_" + i + "_1", typeof(Sprite)) as Sprite;
                ModeList[i].GetComponent<Image>().SetNativeSize();
                CreateGame.GameMode = (ConstData.GameMode)i;
                StartUI.instance.SetStartSkin();
                // Choosing Chicken clears the "new" badge and records that it was seen, so the
                // badge stays hidden later.
                if (i == (int)ConstData.GameMode.Chicken)
                {
                    NewObj.SetActive(false);
                    GameAccountCahche.GetInstance().GameCacheInfo.IsShowModeNew = true;
                }
                StartUI.instance.ShowBtn();
                // Destroy takes effect at the end of the frame, so the loop still finishes
                // updating the remaining buttons' sprites.
                Destroy(gameObject);
            }
            else
            {
                ModeList[i].GetComponent<Image>().sprite = Resources.Load("UI/UI_GameM_btn_" + i + "_0", typeof(Sprite)) as Sprite;
                ModeList[i].GetComponent<Image>().SetNativeSize();
            }
        }
    }

    public static GameObject CreateGameModesUI()
    {
        GameObject obj = Instantiate(Resources.Load("Prefab/UI_GameModes")) as GameObject;
        // Passing false keeps the prefab's local layout instead of preserving its world position.
        obj.transform.SetParent(GameObject.Find(ConstData.UICanvas).transform, false);
        return obj;
    }
}
