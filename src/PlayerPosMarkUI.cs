/*
 * Draws an edge-of-screen marker for a target. The setters supply the target, name and colour
 * before Start, which parents the marker to the UI canvas and applies them. Each frame the target
 * is projected onto the canvas. The marker is transparent while that point is on screen; otherwise
 * it is shown and clamped inside the canvas borders.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 玩家的位置标识
/// </summary>
public class PlayerPosMarkUI : MonoBehaviour 
{
	GameObject Target;
	RectTransform EnemyMarkRect;
    RectTransform CanvasRect;

    private float Offset=30;

    Vector2 TempPos;

    Text Text;
    string NameText;

    Color color;

    CanvasGroup cg;

    public GameObject SetTarget
    {
        set
        {
            Target = value;
        }
    }

    public string SetName
    {
        set
        {
            NameText = value;
        }
    }

    public Color SetColor
    {
        set
        {
            color = value;
        }
    }

    void Start()
    {
        this.transform.SetParent(GameObject.Find(ConstData.UICanvas).transform,false);
        EnemyMarkRect = GetComponent<RectTransform>();
        // As first sibling, the marker is drawn beneath the other canvas children.
        EnemyMarkRect.SetAsFirstSibling();
        CanvasRect = transform.parent.GetComponent<RectTransform>();
        Text = transform.Find("Name").GetComponent<Text>();
        Text.text = NameText;
        Text.color = color;
        GetComponentInChildren<Image>().color = color;
        cg=GetComponent<CanvasGroup>();
    }
    // Update is called once per frame
    void Update()
    {

        // Only in Chicken mode is the marker switched off once its target goes inactive.
        if (!Target.activeSelf && gameObject.activeSelf && CreateGame.GameMode == ConstData.GameMode.Chicken)
        {
            gameObject.SetActive(false);
        }

        TempPos = ConstData.WorldToUIPoint(this.transform.parent.parent.GetComponent<Canvas>(), Target.transform);
        transform.position = TempPos;

        if (IsInView(EnemyMarkRect.anchoredPosition))
        {
            cg.alpha = 0;
        }
        else
        {
            cg.alpha=1;
            // The clamp is inset by Offset: with a canvas width of 1080, x is held within
            // -510..510.
            EnemyMarkRect.anchoredPosition = new Vector2(Mathf.Clamp(EnemyMarkRect.anchoredPosition.x, -CanvasRect.rect.width / 2 + Offset, CanvasRect.rect.width / 2 - Offset),
                Mathf.Clamp(EnemyMarkRect.anchoredPosition.y, -CanvasRect.rect.height / 2 + Offset, CanvasRect.rect.height / 2 - Offset));
            EnemyMarkRect.up = ConstData.WorldToUIPoint(this.transform.parent.parent.GetComponent<Canvas>(), Target.transform);
        }


    }


    bool IsInView(Vector2 pos)
    {
        // The bounds are strict and measured from the canvas centre, the same frame as
        // anchoredPosition.
        if (pos.x > -CanvasRect.rect.width / 2 && pos.x < CanvasRect.rect.width / 2 && pos.y > -CanvasRect.rect.height / 2 && pos.y < CanvasRect.rect.height / 2)
        {
            return true;
        }
        return false;
    }

}
