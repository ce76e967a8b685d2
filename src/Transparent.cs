/*
 * Each frame, a ray is cast towards the main camera from two units below this object, against the
 * Building layer. Hit objects tagged Building have their materials swapped for one loaded from
 * Resources, and the originals are kept in OriginalMaterialDic. Buildings no longer hit get their
 * original materials back, and all are restored when the ray hits nothing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Transparent : MonoBehaviour
{

    public LayerMask WhatLayer;

    public List<GameObject> CurObjList = new List<GameObject>();
    public List<GameObject> OldObjList = new List<GameObject>();
    /// <summary>
    /// 存放建筑物最开始的材质
    /// </summary>
    public Dictionary<GameObject,List<Material>> OriginalMaterialDic = new Dictionary<GameObject, List<Material>>();

    private void Awake()
    {
        WhatLayer = LayerMask.GetMask("Building");
    }

    private void Update()
    {
        if (ConstData.IsDrawAppearance)
        {
            Debug.DrawLine(transform.position, Camera.main.transform.position, Color.red);
        }
        Vector3 pos = transform.position;
        // The ray starts 2 units lower, but its direction and length come from the unshifted
        // position, so it ends about 2 units below the camera.
        pos.y = pos.y - 2;
        Ray ray = new Ray(pos, (Camera.main.transform.position - transform.position).normalized);
        List<RaycastHit> list = Physics.RaycastAll(ray, (Camera.main.transform.position - transform.position).magnitude, WhatLayer).ToList();
        if (list.Count > 0)
        {
            for (int i = 0; i < list.Count; i++)
            {
                RaycastHit rayHit = list[i];
                // The ContainsKey check skips buildings already swapped, so their stored originals
                // are never overwritten with the replacement material.
                if (rayHit.transform.gameObject.tag == "Building" && !OriginalMaterialDic.ContainsKey(rayHit.transform.gameObject))
                {
                    List<Material> oldmate = rayHit.transform.GetComponent<MeshRenderer>().materials.ToList();
                    Material[] m = rayHit.transform.GetComponent<MeshRenderer>().materials;
                    for (int j = 0; j < m.Length; j++)
                    {
                        m[j] = Resources.Load("HuiSheBanTouMaterial") as Material;
                    }
                    rayHit.transform.GetComponent<MeshRenderer>().materials = m;
                    OriginalMaterialDic.Add(rayHit.transform.gameObject, oldmate);
                }
            }


            // Keys are collected first and removed afterwards, because a Dictionary cannot be
            // changed while its keys are being enumerated.
            List<GameObject> removeItem = new List<GameObject>();
            foreach (var item in OriginalMaterialDic.Keys)
            {
                bool isfind = false;
                for (int i = 0; i < list.Count; i++)
                {
                    if (item == list[i].transform.gameObject)
                    {
                        isfind = true;
                        break;
                    }
                }
                if (!isfind)
                {
                    removeItem.Add(item);
                }
            }
            for (int i = 0; i < removeItem.Count; i++)
            {
                // A destroyed building is dropped from the dictionary without a restore, since its
                // renderer no longer exists.
                if (removeItem[i])
                {
                    removeItem[i].transform.GetComponent<MeshRenderer>().materials = OriginalMaterialDic[removeItem[i]].ToArray();
                }
                OriginalMaterialDic.Remove(removeItem[i]);
            }
        }
        else
        {
            foreach (var item in OriginalMaterialDic.Keys)
            {
                if (item)
                {
                    item.transform.GetComponent<MeshRenderer>().materials = OriginalMaterialDic[item].ToArray();
                }
            }
            OriginalMaterialDic.Clear();
        }
    }
}
