/*
 * Sometimes multiplies the number of units produced, passes the new count back through the ref
 * parameter, and plays an effect at the owner when fog of war allows it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using BelriLix;
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// 产兵增值
    /// </summary>
    public class BuffDuplicateProduceTrigger : BuffTrigger
    {
        private float _probability;
        private int _multiple;
        private int _value;
        private string _fxBundleName;
        private string _fxAssetName;

        protected override void OnInit(Queue<string> args)
        {
            base.OnInit(args);
            _probability = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            _multiple = int.Parse(args.Dequeue());
            _value = int.Parse(args.Dequeue());
            _fxBundleName = args.Dequeue();
            _fxAssetName = args.Dequeue();
        }

        public override void OnProduce(ref int creaeCount)
        {
            var iPro = RandomTool.Range(0f, 1f);
            // Boosts only when the draw is below _probability, so a probability of 0 never boosts.
            if (iPro >= _probability)
            {
                return;
            }
            // A count of 3 with multiple 2 and value 1 becomes 7.
            creaeCount= creaeCount * _multiple + _value;
            // The effect plays at the transform's own position, with no offset.
            if (Singleton<FOWLogic>.Instance.IsFxCanShow(iData.SelfTransform.position))
            {
                PlayFx(_fxBundleName, _fxAssetName, iData.SelfTransform, Vector3.zero, Vector3.one, iData.SelfEntitySessionData.Camp, true, 1.5f);
            }
        }
    }
}
