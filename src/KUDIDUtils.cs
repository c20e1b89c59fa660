/*
 * Static accessors returning a fixed identifier string and the fixed document file name.
 */
using UnityEngine;

public static class KUDIDUtils
{
    public static string Udid
    {
        get
        {
            string udid = "supercalifragilisticexpiadocious";
            return udid;
        }
    }

    public static string DocFile
    {
        get
        {
            return "Application.dat";
        }
    }
}
