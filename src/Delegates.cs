using System;
using UnityEngine;

namespace GarvaNo
{
    // Named by what they return, then what they take: FuncFloatInt returns a float from an int.

    public delegate void FuncVoidObject(object obj);

    public delegate void FuncVoidException(Exception ex);

    /// <summary>
    /// Starts a load that ends by calling exactly one of the two callbacks.
    /// </summary>
    public delegate void LoadRequestDelegate(FuncVoidException onFailed, FuncVoidObject onLoaded);

    public delegate float FuncFloatInt(int value);

    public delegate int FuncIntInt(int value);

    public delegate float FuncFloatUInt32(uint value);

    public delegate uint FuncUInt32Float(float value);

    public delegate InventoryItem FuncInventoryItemUShort(ushort value);

    public delegate GameObject FuncGameObject();

    public delegate GameObject FuncGameObjectBool(bool value);

    public delegate MonsterAction[] FuncMonsterActions();

    public delegate void AnimationDelegate(Monster monster, Animation animation, Animator animator);

    public delegate bool MonsterPredicate(Monster monster);

    // Events of TouchManager and CameraControl; positions are in screen pixels.

    public delegate void OnClick(Vector2 position);

    public delegate void OnMove(Vector2 deltaMove);

    public delegate void OnZoom(float deltaMagnitude, Vector2 zoomCenter);

    public delegate void OnDragStart();

    public delegate void OnDragMove(Vector2 position);

    public delegate void OnDragEnd();

    public delegate void OnViewChanged();
}
