/*
 * Creates one instance of every KFunction prefab under the function resources path, each as a
 * child of this manager. A function is turned on by matching its category.
 */
using UnityEngine;
using System;

public class KFuncManager : MonoBehaviour {

    public static KFuncManager Instance;

    KFunction[] _functionObjs;

    void Awake()
    {
        Instance = this;
        _functionObjs = Resources.LoadAll<KFunction>("Prefabs/System/Function");

        for (int i = 0; i < _functionObjs.Length; ++i)
        {
            _functionObjs[i] = TransformUtils.Instantiate(_functionObjs[i], transform);
        }
    }

    public bool UseFunctionByName(string category)
    {
        // Only the first function with a matching category is activated. An unknown category
        // returns false.
        KFunction function = Array.Find(_functionObjs, delegate(KFunction f) { return f.category == category; });

        if (function)
        {
            function.gameObject.SetActive(true);
            return true;
        }
        return false;
    }
}
