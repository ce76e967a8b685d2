/*
 * Unity component base class with four empty virtual hooks that subclasses override.
 */
using UnityEngine;



public class BaseUI : MonoBehaviour
{
    public virtual void OnEnter()
    {
    }

    public virtual void OnExit()
    {
    }

    public virtual void ShowUI()
    {
    }

    public virtual void HideUI()
    {
    }
}
