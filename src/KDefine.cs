/*
 * Shared math constants, plus Animator parameter hashes computed once so scripts can set
 * parameters by int id instead of hashing strings on each call.
 */
using UnityEngine;

public static class KDefine
{
    public const float Epsilon = 0.00001f;

    /// <summary>
    /// AngToRad is PI/180 and RadToAng is 180/PI, both rounded to float.
    /// </summary>
    public const float AngToRad = 0.0174533f;

    public const float RadToAng = 57.29578f;

    public const float PI = 3.1415927F;

    /// <summary>
    /// A full turn in radians.
    /// </summary>
    public const float PI2 = 2 * PI;

    public static int AttackHash = Animator.StringToHash("Attack");

    public static int LifeHash = Animator.StringToHash("LifeValue");

    public static int StateHash = Animator.StringToHash("State");

    public static int MajorStateHash = Animator.StringToHash("MajorState");

    public static int MinorStateHash = Animator.StringToHash("MinorState");

    public static int BlendStateHash = Animator.StringToHash("BlendState");

    public static int TapHash = Animator.StringToHash("Tap");

    public static int RideHash = Animator.StringToHash("Ride");

    public static int DamageHash = Animator.StringToHash("Damage");

    public static int DiedHash = Animator.StringToHash("Died");

    public static int ReadyHash = Animator.StringToHash("Ready");
}
