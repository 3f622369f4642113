/*
 * Cancels lethal hits on its owner a limited number of times per activation and plays a body-sized
 * effect each time. The count of absorbed hits is reset on exit.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using BelriLix;
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// 死亡免疫
    /// </summary>
    public class BuffDeathImmuneTrigger : BuffTrigger
    {
        private int _value;
        private int _count;
        private string _fxBundleName;
        private string _fxAssetName;
        private readonly Dictionary<float, float> _fxInfo = new Dictionary<float, float>();

        protected override void OnInit(Queue<string> args)
        {
            base.OnInit(args);
            _value = int.Parse(args.Dequeue());
            _fxBundleName = args.Dequeue();
            _fxAssetName = args.Dequeue();
            // Effect scales arrive as body-size/scale pairs joined by '|', with each pair split on
            // '_'. A later pair with the same size overwrites an earlier one.
            var fxInfo = args.Dequeue().Split('|');
            foreach (var t in fxInfo)
            {
                var strInfo = t.Split('_');
                _fxInfo[float.Parse(strInfo[0], CultureInfo.InvariantCulture)] = float.Parse(strInfo[1], CultureInfo.InvariantCulture);
            }
        }

        public override int BeforeHurt(MonsterSessionData attacker, int damage)
        {
            // Non-lethal hits pass unchanged and do not use up a charge.
            if (iData.SelfSessionData.Hp - damage > 0)
            {
                return damage;
            }
            // With _value 2, the first two lethal hits return 0 and the third passes through; the
            // counter keeps rising after that.
            if ((++_count) > _value)
            {
                return damage;
            }
            float scale;
            var s = Vector3.one;
            // BodySize must match a configured key exactly; otherwise the effect plays at scale
            // one.
            if (_fxInfo.TryGetValue(iData.SelfSessionData.ConfigData.BodySize, out scale))
            {
                s = new Vector3(scale, scale, scale);
            }
            if (BelriLix.Singleton<FOWLogic>.Instance.IsFxCanShow(iData.SelfTransform.position + iData.SelfSessionData.ConfigData.footPosition))
            {
                PlayFx(_fxBundleName, _fxAssetName, iData.SelfTransform, iData.SelfSessionData.ConfigData.footPosition, s, iData.SelfSessionData.Camp, true, 1.5f);
            }
            return 0;
        }

        protected override void InternalExit()
        {
            base.InternalExit();
            _count = 0;
        }
    }
}
