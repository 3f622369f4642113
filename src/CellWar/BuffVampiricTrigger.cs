/*
 * Heals the owner after it deals damage that passes the filter, and plays a heal effect scaled by
 * the owner's body size. The last argument lists size_scale pairs separated by '|'. AfterDamage
 * looks up the owner's BodySize there, falls back to a scale of one, and plays the effect only
 * where the fog-of-war logic allows it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace CellWar
{
    public class BuffVampiricTrigger : BuffTrigger
    {

        private float _percentage;
        private int _value;
        private string _fxBundleName;
        private string _fxAssetName;
        /// <summary>
        /// Example: "1_0.8|2_1.2" maps body size 1 to 0.8 and size 2 to 1.2; a repeated size keeps
        /// the later value. Lookups need an exact float match.
        /// </summary>
        private readonly Dictionary<float, float> _fxInfo = new Dictionary<float, float>();

        protected override void OnInit(Queue<string> args)
        {
            ParseFilterArgs(args);
            _percentage = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            _value = int.Parse(args.Dequeue());
            _fxBundleName = args.Dequeue();
            _fxAssetName = args.Dequeue();
            var info = args.Dequeue().Split('|');
            foreach (var each in info)
            {
                var single = each.Split('_');
                _fxInfo[float.Parse(single[0], CultureInfo.InvariantCulture)] = float.Parse(single[1], CultureInfo.InvariantCulture);
            }
        }

        public override void AfterDamage(SkillInstance skill, MonsterSessionData target, int damage)
        {
            if (Check(iData.SelfSessionData, skill, target, damage))
            {
                // Example: damage 200, _percentage 0.1 and _value 5 heal (int)(20 + 5) = 25.
                iData.SelfSession.AddHp((int)(damage * _percentage + _value));
                float tmpScale;
                Vector3 scale = Vector3.one;
                if(_fxInfo.TryGetValue(iData.SelfSessionData.ConfigData.BodySize,out tmpScale))
                {
                    scale = new Vector3(tmpScale, tmpScale, tmpScale);
                }
                // The effect is attached to the owner's transform at its foot offset and destroys
                // itself after 1.5 seconds.
                if (BelriLix.Singleton<FOWLogic>.Instance.IsFxCanShow(iData.SelfTransform .position+ iData.SelfSessionData.ConfigData.footPosition)) {
                    PlayFx(
                        _fxBundleName, _fxAssetName, iData.SelfTransform, iData.SelfSessionData.ConfigData.footPosition, scale
                        , iData.SelfSessionData.Camp, true, 1.5f);
                }
            }
        }
    }
}
