/*
 * Holds a generator's deploy and spawn-interval timing and the monster it will produce. Init
 * stores the loading property name, the deploy and interval durations and the session data, then
 * starts deployment. Setting CurMonsterId reads that monster's config and overwrites IntervalCd
 * with its CreatSpeed, so the value that remains depends on which of the two runs last.
 * StarInterval can only turn on after deployment has ended and a positive monster id is set.
 */
using SimpleECS;
using BelriLix;
using ConfigData;
using UnityEngine;
using DG.Tweening;

namespace CellWar
{
    public class GeneratorMonsterComponent : EntityComponent<GeneratorMonsterComponent>
    {
		private Material m_deployCdM;
        private Material m_defaultM;
        private Texture m_deployCdT;
        public Renderer CurrentRender;
        public Animator CurrentAnimator;

        public string CdLoadingPropertyName = "_V1";
        public int CurSelectMonsterId { get; set; }

        private int m_curMonsterId;
        public int CurMonsterId
        {
            get { return m_curMonsterId; }
            set
            {
                m_curMonsterId = value;
                var data = ConfigDataManager<MonsterConfigData>.Instance.GetConfigData(m_curMonsterId);
                IntervalCd = data.CreatSpeed;
            }
        }
        public Vector3 CurPosition { get; set; }
 		public float DeployCd = 5;
        public bool StartDeploy;

        //放置CD
		public float DeployCdCounter = 0;
        public bool IsDeployEnd = false;

        //间隔计数
        private bool m_startInterval;
        /// <summary>
        /// Assigning true while IsDeployEnd is false or CurMonsterId is 0 stores false, e.g.
        /// StarInterval = true before deployment ends leaves it off, and it must be assigned again
        /// afterwards.
        /// </summary>
        public bool StarInterval
        {
            get { return m_startInterval; }
            set
            {
                if(value && IsDeployEnd && CurMonsterId > 0)
                {
                    m_startInterval = true;
                }
                else
                {
                    m_startInterval = false;
                }
            }
        }
        public bool CanGeneratoring = false;
        //生成间隔
        public float IntervalCd;
        public float IntervalCdCounter = 0;

        public RaceSessionData SessionData;
        public void Init(RaceSessionData data, Material cdMaterial, float deployCd, float intervalCd, string cdTextureProperty = "_TEX", string cdLoadingProperty = "_V1", string cdColorProperty = "_color")
        {
            CdLoadingPropertyName = cdLoadingProperty;
            DeployCd = deployCd;
            IntervalCd = intervalCd;
            StartDeploy = true;
            SessionData = data;
        }

        public float UpGeneratorSpeedPercent;
        public float UpGeneratorSpeedKeepTime;
    }
}
