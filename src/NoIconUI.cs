/*
 * Fills one leaderboard row that has no avatar. The rank indexes RankData for the rank text's font
 * size and colour. The other texts take the passed colour, and the highlight background shows only
 * on the player's own row.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 算法生成的排名无应获得的头像的ui
/// </summary>
public class NoIconUI : MonoBehaviour 
{
    public GameObject Bg;
    public Text Rank;
    public Text Exp;
    public Text Name;
    public Text Score;
   
    public void Init(bool isSelf, int rank, int exp, string name, float score,Color showColor)
    {
        RankData data=GameCache.GetInstance().RankData[rank];
        Rank.text = rank.ToString();
        Rank.fontSize =data.WordSize;
        Rank.color = ConstData.HexToColor(data.WordColor);
        // Rich text shrinks the " pts" suffix to size 38.
        Exp.text = exp.ToString() + "<size=38> pts</size>";
        Name.text = name;
        // The cast truncates, so 12.9 shows as "12".
        Score.text = ((int)score).ToString();
        Exp.color=showColor;
        Name.color=showColor;
        Score.color=showColor;
        Bg.SetActive(isSelf);
    }

    public static GameObject CreateNoIconUI(bool isSelf, int rank, int exp, string name,float score,Color showColor)
    {
        GameObject prefab = Instantiate(Resources.Load("Prefab/UI_NoIcon"))as GameObject;
        // Adds the component if the prefab lacks it; the returned object is left unparented.
        if (!prefab.GetComponent<NoIconUI>())
        {
            prefab.AddComponent<NoIconUI>();
        }
        prefab.GetComponent<NoIconUI>().Init(isSelf, rank, exp, name, score,showColor);
        
        return prefab;
    }
}
