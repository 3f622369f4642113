/*
 * Inspector data that lists effect attach points; each entry pairs a transform with an effect
 * prefab and its lifetime type.
 */
namespace CellWar
{
    using UnityEngine;
    using BelriLix;
    using System.Collections.Generic;


    //预制挂载点
    [System.Serializable]
    public class FxHangingPointAttribute
    {
        public Transform FxPoint;
        public GameObject Fx;
        public HangingPointFxLifeType FxLifeType;
    }

    public class FxHangingPoint : MonoBehaviour
    {

        public List<FxHangingPointAttribute> FxPoints;

    }
}
