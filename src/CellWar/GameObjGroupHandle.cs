/*
 * Switches groups of GameObjects on and off together. Each GameObjGroupHandle is a serializable
 * list of objects with an exclusive-group number. GameObjBindingHandle holds a list of these
 * groups, addressed by index. In Awake it records every object's activeSelf so ResetAllState can
 * restore it later. When one group is activated, it turns off every other group that shares the
 * same positive exclusive number.
 */
using BelriLix;
using System.Collections.Generic;
using UnityEngine;
namespace CellWar
{
    /// <summary>
    /// 游戏物体组，bool值控制对象是否激活显示
    /// </summary>
    [System.Serializable]
    public class GameObjGroupHandle
    {
        [SerializeField]
        public List<GameObject> m_goList;

        //关联组,互斥
        [SerializeField]
        int m_exclusiveGruop;
        /// <summary>
        /// Zero or a negative value links the group to no others; only values above zero make
        /// groups exclusive.
        /// </summary>
        public int ExclusiveGruop { get { return m_exclusiveGruop; } }

        /// <summary>
        /// Only objects whose own activeSelf differs are changed; the state of parent objects is
        /// not considered.
        /// </summary>
        public void SetActive(bool active)
        {
            foreach (GameObject go in m_goList)
            {
                if (go.activeSelf != active)
                {
                    go.SetActive(active);
                }
            }
        }
        /// <summary>
        /// Returns null for an index outside the list instead of throwing.
        /// </summary>
        public GameObject GetGameObjByIndex(int index)
        {
            if (index >= 0 && index < m_goList .Count)
            {
                GameObject go = m_goList[index];
                return go;
            }
            return null;
        }
    }

    /// <summary>
    /// 游戏物体组handle组，可以控制组handle
    /// 然后设置handle，设置组，需要支持不设置组的情况
    /// </summary>
    public class GameObjBindingHandle : MonoBehaviour
    {
        [SerializeField]
        private List<GameObjGroupHandle> m_objGruopHandleList;

        /// <summary>
        /// Holds one inner list per group, in the same order and length as that group's m_goList at
        /// Awake. ResetAllState reads both lists with the same i and j.
        /// </summary>
        private List<List<bool>> m_defaultState = new List<List<bool>>();

        void Awake()
        {
            for (int i = 0; i < m_objGruopHandleList.Count; i++)//遍历Handle
            {
                GameObjGroupHandle goGruopHandle = m_objGruopHandleList[i];
                m_defaultState.Add(new List<bool>());
                for (int j = 0; j < goGruopHandle.m_goList.Count; j++)//遍历其中对象
                {
                    GameObject go = goGruopHandle.m_goList[j];
                    if (go != null)
                    {
                        m_defaultState[i].Add(go.activeSelf);
                    }
                    else
                    {
                        // A null slot still gets an entry, false, so positions stay aligned with
                        // m_goList.
                        m_defaultState[i].Add(false);
                    }
                }
            }
        }

        /// <summary>
        /// Restores the states recorded in Awake and skips null objects and those already in that
        /// state. It walks the recorded sizes, so objects added to a group after Awake are left
        /// alone.
        /// </summary>
        public void ResetAllState()
        {
            for(int i = 0; i< m_defaultState.Count; i++)                        //遍历Handle
            {
                for(int j = 0; j < m_defaultState[i].Count; j++)                //遍历其中对象
                {
                    GameObject go = m_objGruopHandleList[i].m_goList[j];
                    bool defaultState = m_defaultState[i][j];

                    if(go != null && go.activeSelf != defaultState)
                    {
                        go.SetActive(defaultState);
                    }
                }
            }
        }


        /// <summary>
        /// Indexes out of range are ignored. Deactivating a group never touches the others.
        /// Activating one, for example index 2 with exclusive number 1, turns off every other group
        /// whose number is also 1.
        /// </summary>
        public void SetActiveByGruop(int index, bool active)
        {
            if (index >= 0 && index < m_objGruopHandleList.Count)
            {
                GameObjGroupHandle goGruopHandle = m_objGruopHandleList[index];
                if (goGruopHandle != null)
                {
                    goGruopHandle.SetActive(active);
                    if (active)
                    {
                        SetGruopHandleExclusive(goGruopHandle.ExclusiveGruop, index);
                    }
                }
            }
        }
        public GameObject GetGameObjInGruop(int Gruop, int index)
        {
            if (Gruop >= 0 && Gruop < m_objGruopHandleList.Count)
            {
                GameObjGroupHandle goGruopHandle = m_objGruopHandleList[Gruop];
                if (goGruopHandle != null)
                {
                    return goGruopHandle.GetGameObjByIndex(index);
                }
                return null;
            }
            return null;
        }
        /// <summary>
        /// 设置 GruopHandle 互斥
        /// </summary>
        /// <param name="index"> 这次处理的 下标 </param>
        private void SetGruopHandleExclusive(int exclusiveGruop, int index)
        {
            // Exclusion also needs more than one group, and the group at index is skipped so it
            // stays active.
            if (exclusiveGruop > 0 && m_objGruopHandleList.Count > 1)
            {
                for (int i = 0; i < m_objGruopHandleList.Count; i++)
                {
                    GameObjGroupHandle goGruopHandle = m_objGruopHandleList[i];
                    if (i != index)
                    {
                        if (goGruopHandle != null && goGruopHandle.ExclusiveGruop == exclusiveGruop)
                        {
                            goGruopHandle.SetActive(false);
                        }
                    }
                }
            }
        }
    }
}
