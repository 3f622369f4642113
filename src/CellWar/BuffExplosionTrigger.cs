/*
 * Deals one burst of damage at iData.DemagePosition to monsters of the opposite camp within a
 * radius, after the target filter. Damage is either a fixed number or iData.iValue, the field that
 * BuffDeathExplosionTrigger also sets.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using BelriLix;

namespace CellWar
{
    /// <summary>
    /// 爆炸
    /// </summary>
    public class BuffExplosionTrigger : DemageTrigger
    {
        private bool _inheritanceDamage;
        private int _damage;
        private float _radius;

        protected override void OnInit(Queue<string> args)
        {
            ParseFilterArgs(args);
            _inheritanceDamage = bool.Parse(args.Dequeue());
            // The fixed damage argument is present only when not inheriting, so the count of
            // arguments after the filter differs by one between the two modes.
            if (!_inheritanceDamage)
            {
                _damage = int.Parse(args.Dequeue());
            }
            StartFrameCount = int.Parse(args.Dequeue());
            _radius = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
        }

        protected override void InternalEnter(int frameIndex)
        {
            base.InternalEnter(frameIndex);
            var targets = GetDemageMonsters(iData.SelfSession.SessionData.InvertCamp, iData.SelfSession.SessionData.ConfigData.AttackTypeEnum, iData.DemagePosition, _radius);
            // A null target list means nothing is hit.
            if (null != targets)
            {
                foreach (var target in targets)
                {
                    if (!CheckTarget(target.SessionData))
                    {
                        continue;
                    }

                    DoDamage(iData.SelfSessionData, null, target.SessionData, _inheritanceDamage ? iData.iValue : _damage);
                }
            }
        }
    }
}
