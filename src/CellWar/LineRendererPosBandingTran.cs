using UnityEngine;
using System.Collections.Generic;
namespace CellWar
{
    /// <summary>
    /// LineRenderer 的多个顶点绑定位置
    /// </summary>
    public class LineRendererPosBandingTran : MonoBehaviour
    {
        //us 直线路线位置
        [SerializeField]
        private List<Transform> m_tranPos;

        //lineRender
        [SerializeField]
        private LineRenderer m_lineR;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            // Vertex i follows transform i every frame; the LineRenderer needs at least
            // m_tranPos.Count positions.
            for (int i = 0; i < m_tranPos.Count; i++)
            {
                m_lineR.SetPosition(i, m_tranPos[i].position);
            }
        }
    }
}
