/*
 * ECS component holding one EntityLifeCycle reference behind a plain get/set property with no
 * checks.
 */
using SimpleECS;
using BelriLix;
using ConfigData;
using UnityEngine;
using DG.Tweening;

namespace CellWar
{
    public class LifeCycleComponent : EntityComponent<LifeCycleComponent>
    {
        private EntityLifeCycle m_lifeCycle;
        public EntityLifeCycle LifeCycle { get { return m_lifeCycle; } set { m_lifeCycle = value; } } 
    }
}
