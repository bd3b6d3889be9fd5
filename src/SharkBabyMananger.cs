/*
 * Spawns baby sharks from a prefab into a front UI layer, keeps them in a static list and advances
 * each one every frame by calling its Proceses. Init must run before AddSharkBaby: it finds the
 * front and back layers by name, destroys any sharks left in the list and loads the prefab.
 * SharkBaby reads the back layer through Instance when its entry swim ends.
 */
using UnityEngine;
using System.Collections.Generic;


public class SharkBabyMananger : MonoBehaviour
{
    public enum SharkState
    {
        None = 0,
        Init,
        Idle,
        Move,
        Destroy,
        Max,
    }


    private GameObject objGameUISharkUIFront;
    private GameObject objGameUISharkUIBack;
    private GameObject objSharkBaby;

    /// <summary>
    /// The list is static, so it outlives any one manager object and is shared by every instance of
    /// the class.
    /// </summary>
    static public List<SharkBaby> listSharkBaby = new List<SharkBaby>();
    static private SharkBabyMananger s_Instance = null;

    public static Vector3 vSharkBabySize = new Vector3(0.5f, 0.5f, 0.5f);

    public static SharkBabyMananger Instance
    {
        get
        {
            return s_Instance;
        }
    }

    public static bool IsInstance()
    {
        // Uses Unity's object truth test, so an instance that has been destroyed counts as absent.
        return (s_Instance ? true : false);
    }

    public void InitInstance()
    {
        // The first caller becomes the singleton; any later caller destroys its own GameObject.
        if (s_Instance == null)
        {
            s_Instance = this;
        }
        else
        {
            GameObject.Destroy(this.gameObject);
        }
    }


    public void Init()
    {
        objGameUISharkUIFront = GameObject.Find("-SharkUIFront");
        objGameUISharkUIBack = GameObject.Find("-SharkUIBack");

        ClearSharkBaby();

        objSharkBaby = (GameObject)Resources.Load("Prefabs/character/cha_baby", typeof(GameObject));
    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < listSharkBaby.Count; i++)
        {
            listSharkBaby[i].Proceses();
        }
    }

    public void AddSharkBaby(Vector3 _vPosition)
    {
        GameObject newObj = GameObject.Instantiate(objSharkBaby, _vPosition, this.transform.rotation);

        newObj.transform.SetParent(objGameUISharkUIFront.transform);

        newObj.transform.localScale = vSharkBabySize;
        newObj.GetComponent<Animator>().enabled = true;
        // The shark's Init runs before it joins the list, so its first Proceses already has its
        // components and targets.
        newObj.GetComponent<SharkBaby>().Init();

        listSharkBaby.Add(newObj.GetComponent<SharkBaby>());
    }

    public void ClearSharkBaby()
    {
        for (int i = 0; i < listSharkBaby.Count; i++)
        {
            listSharkBaby[i].SharkBabyDestroy();
        }
        // The list is cleared after the loop, since SharkBabyDestroy does not remove entries from
        // it.
        listSharkBaby.Clear();
    }

    public GameObject GetSharkUIFront()
    {
        return this.objGameUISharkUIFront;
    }

    public GameObject GetSharkUIBack()
    {
        return this.objGameUISharkUIBack;
    }

}
