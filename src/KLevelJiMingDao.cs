/*
 * A KItemProduct that keeps its state under the save key "LevelJiMingDao".
 */
using UnityEngine;

public class KLevelJiMingDao : KItemProduct
{
    public override string propID
    {
        get {return "LevelJiMingDao";}
    }
}
