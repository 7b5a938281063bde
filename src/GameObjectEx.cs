/*
 * Static helpers over Unity's Transform hierarchy: finding children, siblings and their components
 * by name, collecting numbered children by regex, instantiating under a parent, toggling
 * visibility or active state, and running a delegate over children. Lookups return null rather
 * than throwing when nothing matches. FindChild uses Transform.Find, which also accepts
 * slash-separated paths, while FindChildRecursively compares plain names depth first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

//! GameObjectユーティリティ
public static class GameObjectEx
{
    //! ゲームオブジェクトからname(名前)がconがゲームオブジェクトをオブジェクトを探して返す
    public static GameObject FindChild(GameObject obj, string name)
    {
        Transform t = obj.transform.Find(name);
        if (t != null) return t.gameObject;
        return null;
    }

    //! ゲームオブジェクトからname(名前)がconがゲームオブジェクトをオブジェクトを再帰にを探して返す
    public static GameObject FindChildRecursively(this GameObject obj, string name)
    {
        foreach (Transform c in obj.transform)
        {
            // Each child is checked and then its whole subtree before the next sibling, so the
            // first match in that order wins, not the shallowest one.
            if (c.gameObject.name == name) return c.gameObject;
            GameObject child = GameObjectEx.FindChildRecursively(c.gameObject, name);
            if (child != null) return child;
        }
        return null;
    }

    public static Dictionary<int, GameObject> GetChildList(GameObject obj, string pattern)
    {
        Dictionary<int, GameObject> ret = new Dictionary<int, GameObject>();

        foreach (Transform child in obj.transform)
        {
            // A pattern that matches only an empty string gives length 0 and the child is skipped.
            // Group 1 is parsed with int.Parse, which throws if it is not an integer; e.g. pattern
            // item(\d+) on child item3 stores it under key 3, and a later child with the same
            // number replaces it.
            var match = Regex.Match(child.name, pattern);
            if (0 < match.Length)
            {
                ret[int.Parse(match.Groups[1].Value)] = child.gameObject;
            }
        }

        return ret;
    }

    //! ゲームオブジェクトからname(名前)がconがゲームオブジェクトをオブジェクトを探して返す
    public static GameObject FindSibling(GameObject obj, string name)
    {
        Transform parent = obj.transform.parent;
        if (parent == null) return null;
        // Searches the parent's children, so a name equal to obj's own returns obj itself.
        Transform t = parent.transform.Find(name);
        if (t != null) return t.gameObject;
        return null;
    }

    //! ゲームオブジェクトからname(名前)がconがゲームオブジェクトをオブジェクトを探して返す
    public static T FindChildComponent<T>(GameObject obj, string name) where T : Component
    {
        GameObject child = GameObjectEx.FindChild(obj, name);
        if (child != null)
        {
            return child.GetComponent<T>();
        }
        return null;
    }

    public static T FindSiblingComponent<T>(GameObject obj, string name) where T : Component
    {
        GameObject child = GameObjectEx.FindSibling(obj, name);
        if (child != null)
        {
            return child.GetComponent<T>();
        }
        return null;
    }

    public static GameObject InstantiateAndAppend(GameObject parent, GameObject prefab)
    {
        GameObject obj = GameObject.Instantiate(prefab) as GameObject;
        // Setting transform.parent keeps the instance's world position, so its local position
        // changes to match.
        obj.transform.parent = parent.transform;
        return obj;
    }

    public static void SetVisibleRecursively(GameObject root, bool state)
    {
        root.renderer.enabled = state;
        foreach (Transform obj in root.transform)
        {
            GameObjectEx.SetVisibleRecursively(obj.gameObject, state);
        }
    }

    //! 子オブジェクトのアクティブ状態を設定する
    public static void SetActiveForChildren(GameObject root, bool state)
    {
        foreach (Transform obj in root.transform)
        {
            obj.gameObject.SetActive(state);
        }
    }

    public static void ForEachChildIn(GameObject obj, GameObjectActionDelegate del, bool recursive)
    {
        if (recursive)
        {
            // Passing true includes inactive objects, and the result also holds obj's own
            // Transform, so the delegate runs on obj itself and then on every descendant.
            Transform [] child = obj.GetComponentsInChildren<Transform>(true);
            foreach (Transform childTransform in child)
            {
                del(childTransform.gameObject);
            }
        }
        else
        {
            // Non-recursive mode visits only direct children, not obj.
            foreach (Transform childTransform in obj.transform)
            {
                del(childTransform.gameObject);
            }
        }
    }

    public static void SetActive(GameObject[] objs, bool state) {
        // Null entries are skipped.
        objs.Where(e => null != e).ToList().ForEach(o => o.SetActive(state));
    }


    public delegate void GameObjectActionDelegate(GameObject obj);

    //! 配置コントローラを取得
    public static TResult FindController<TResult>() where TResult : MonoBehaviour {
        // Returns the first active instance Unity finds, or null if none is loaded.
        return GameObject.FindObjectOfType<TResult>();
    }

    //! 配置親オブジェクトを取得
    public static GameObject FindParentObject<TResult>() where TResult : MonoBehaviour {
        TResult controller = GameObject.FindObjectOfType<TResult>();
        return controller.gameObject;
    }
}
