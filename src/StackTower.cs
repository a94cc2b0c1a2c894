/*
 * ScriptableObject describing one tower layout for StackManager.GenerateStack, which cycles
 * PositionArray and ScaleArray per element and twists each level by AngleY.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "NewStack", menuName = "Stack")]
public class StackTower : ScriptableObject
{
    public StackElementType StackType;
    public Vector3[] PositionArray;
    public Vector3[] ScaleArray;
    public float AngleY;

    /// <summary>
    /// Cast to int and used as a child index of the element prefab, so member order must match that
    /// child order.
    /// </summary>
    public enum StackElementType
    {
        RoundRing, TriangleRing, SquareRing, PentagonRing, HexagonRing, SeptagonRing, OctagonRing,
        Round, Triangle, Square, Pentagon,  Hexagon, Septagon, Octagon,
        Oval, Rectangle, DiamondRing, OvalRing,
        Apple, Cloud, Gear, Heart, Plus, RoundedPlus, Strawberry,
        Building_1, Building_2, Building_3,
        Bread, Building_4,
        Cutter_1, Cutter_2, Leaf, CurveSquare, Cutter3,
        Dollar, Fan, Building_5, Round_Shape_1,
        star, LeafSingle, Leaf8,
        Fish, CenterRound
    }
}
