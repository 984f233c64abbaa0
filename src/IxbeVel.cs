/*
 * Static scene helpers. They find a named descendant even when it is inactive, split a string on a
 * one-character separator, and destroy a transform's children while sparing one optional name.
 * They also instantiate a prefab under a parent with a given scale and position.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

// использование
// VPopupManager.popupLoader(IxbeVel.findChildObj(transform, "LifeSelectPopup"));
public class IxbeVel : MonoBehaviour
{
    // находим дочерний объект по имени в том числе среди отключенных
    public static GameObject findChildObj(Transform trans, string name)
    {
        // Passing true includes inactive objects. The list also contains trans itself, and the
        // first match in hierarchy order wins.
        Transform child = (from s in trans.GetComponentsInChildren<Transform>(true)
                              where s.name == name
                              select s).FirstOrDefault();

        return child ? child.gameObject : null;
    }

    // парсим строку согласно сепаратору
    public static List<string> parseString(string sourceText, string separator = "|")
    {
        List<string> result = new List<string>();
        string toAdd = string.Empty;

        if (sourceText == string.Empty)
        {
            Debug.LogError("Источник, пустая строка");
            return result;
        }

        // Each single character is compared to separator, so only a one-character separator can
        // split. With "|", " a| b|c" yields "a", "b", "c", "a||b" yields "a", "", "b", and "a|"
        // yields only "a".
        for (int i = 0; i < sourceText.Length; i++)
        {
            string s = sourceText[i].ToString();
            if (s == separator)
            {
                result.Add(toAdd);
                toAdd = string.Empty;
            }
            else
            {
                // Leading spaces of each piece are dropped, while inner and trailing spaces are
                // kept.
                if (toAdd == string.Empty && s == " ")
                {
                    continue;
                }

                toAdd += s;
                // The last piece is added only here, when the final character is not a separator.
                if (i == sourceText.Length - 1)
                {
                    result.Add(toAdd);
                }
            }
        }

        return result;
    }

    // уничтожаем абсолютно всех детей указанного объекта
    public static void destroyAllChild(Transform trans , string exceptObjName = "")
    {
        List<GameObject> gameobjectList = new List<GameObject>();
        // Children are gathered first and destroyed afterwards, so the loop walks a fixed list. An
        // empty exceptObjName spares none, and otherwise every child with exactly that name is
        // kept.
        for (int i = 0; i < trans.childCount; i++)
        {
            if (exceptObjName == string.Empty || exceptObjName != trans.GetChild(i).gameObject.name)
            {
                gameobjectList.Add(trans.GetChild(i).gameObject);
            }
        }
        for (int i = 0; i < gameobjectList.Count; i++)
        {
            GameObject.Destroy(gameobjectList[i]);
        }
        gameobjectList.Clear();
    }

    // спавнит объект с попзицией, размером
    public static GameObject spawnObj(GameObject obj, Transform parent, Vector3 pos, Vector3 scale, bool isLocal)
    {
        // Scale and position are overwritten after instantiation, and isLocal picks a position
        // relative to the parent or in world space.
        GameObject created = Instantiate(obj, parent);
        created.transform.localScale = scale;
        if (isLocal)
        {
            created.transform.localPosition = pos;
        }
        else
        {
            created.transform.position = pos;
        }
        return created;
    }

    // спавнит объект с дефолтными значениями
    public static GameObject spawnObj(GameObject obj, Transform parent)
    {
        GameObject created = Instantiate(obj, parent);
        created.transform.localScale = Vector3.one;
        created.transform.localPosition = Vector3.zero;
        return created;
    }

}
