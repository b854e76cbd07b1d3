using UnityEngine;

/// <summary>
/// Event delegates shared by the game's components; all return nothing.
/// </summary>
public delegate void ED_Void();
public delegate void ED_Void_I(int value);
public delegate void ED_Void_B(bool value);
public delegate void ED_Void_V2_V2(Vector2 a, Vector2 b);
public delegate void ED_1Param<T>(T arg);
public delegate void ED_2Param<T1, T2>(T1 arg1, T2 arg2);
public delegate void ED_3Param<T1, T2, T3>(T1 arg1, T2 arg2, T3 arg3);
