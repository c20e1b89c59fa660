/*
 * Logs date-time conversions on enable and destroys its own object in Awake; Start1 prints the
 * children of trans and parses values back out of formatted text.
 */
using UnityEngine;
using System;

public class Test : MonoBehaviour {

    public Transform trans;
    
    void Awake () {
        // Unity defers Destroy to the end of the frame, so OnEnable below still runs.
        Destroy(gameObject);
    }
    
    void OnEnable () {
        DateTime ddnow = DateTime.Now;
        DateTime dunow = DateTime.UtcNow;

        print("OnEnable");
        print (DateTime.Now);
        print (DateTime.UtcNow);
        print (DateTime.Now.Ticks);
        print (DateTime.UtcNow.Ticks);
        print (new DateTime(DateTime.UtcNow.Ticks));
        print (DateTime.UtcNow.ToFileTime());
        print (DateTime.UtcNow.ToFileTimeUtc());
        // ToBinary keeps the Kind, so FromBinary returns a local or UTC value as it was.
        print (DateTime.Now.ToBinary());
        print (DateTime.FromBinary(DateTime.Now.ToBinary()));
        print (DateTime.UtcNow.ToBinary());
        print (DateTime.FromBinary(DateTime.UtcNow.ToBinary()));
        print (ddnow.ToFileTimeUtc());
        print (dunow.ToFileTime());
        long i = dunow.Ticks;
        print (ddnow.ToFileTime());
        print (dunow.ToFileTimeUtc());
    }
    
    // Use this for initialization
    void Start () {
    }
    
    void Start1()
    {
        foreach (Transform child in trans)
        {
            print(child.name);
        }
        
        string s = "Level 100";
        // "Level " is six characters, so this yields "100".
        print(s.Substring(6));
        print(Convert.ToInt32(s.Substring(6)));
        
        string line = string.Format("{0} {1} {2} {3} {4}", 1, 1.1f, 1.2, false, "hello");
        print(line);
        
        // Splitting gives five fields, "1", "1.1", "1.2", "False" and "hello", which the
        // converters below read back.
        string[] split = line.Split(' ');
        foreach (string v in split)
            print (v);
        
        print(Convert.ToInt32(split[0]));
        print(Convert.ToSingle(split[1]));
        print(Convert.ToDouble(split[2]));
        print(Convert.ToBoolean(split[3]));
        print(Convert.ToString(split[4]));
    }
    
    // Update is called once per frame
    void Update () {
    }
}
