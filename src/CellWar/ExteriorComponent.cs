/*
 * Keeps an entity's look-related state: hit and speed materials, flags and counters for hit
 * effects, and per-renderer material lists in several dictionaries keyed by int. Only the
 * appended-material map is edited here, and it is keyed by renderer instance ID. RemoveMaterial,
 * and AddMaterial when it appends to an existing renderer list, set IsChange; the dictionary merge
 * and ClearMaterial leave that flag alone.
 */
using SimpleECS;
using System.Collections.Generic;
using UnityEngine;

namespace CellWar
{
    public class ExteriorComponent : EntityComponent<ExteriorComponent>
    {
        public Material BeHitMaterial;
        public Material ChangeSpeedMaterial;
        public Material BeHitLingHunLianJieMaterial;

        public bool IsBeHit;
        public bool IsLingHunLianJieBeHit;
        public bool IsPingZhangBeHit;
        public bool IsChange;

        public float BeHitMTcounter = 0;
        public float BeHitShakeCounter = 0;

        public Transform ExteriorTransform;
        public MonsterSession Session;

        public Dictionary<int, List<Material>> OriginalMaterial = new Dictionary<int, List<Material>>();
        public Dictionary<int, List<Material>> BlueMaterial = new Dictionary<int, List<Material>>();
        public Dictionary<int, List<Material>> RedMaterial = new Dictionary<int, List<Material>>();
        public Dictionary<int, List<Material>> GrayMaterial = new Dictionary<int, List<Material>>();

        private Dictionary<int, List<Material>> m_appendMaterial = new Dictionary<int, List<Material>>();
        public Dictionary<int, List<Material>> AppendMaterial { get { return m_appendMaterial; } }

        public List<Renderer> CurrentRender = new List<Renderer>();
        public List<Renderer> FightRender = new List<Renderer>();

        /// <summary>
        /// Merges another map into the append map: a new key gets a fresh list, and an existing
        /// list gains only the materials it lacks, e.g. merging {7:[A,B]} into {7:[A]} gives
        /// {7:[A,B]}.
        /// </summary>
        public void AddMaterial(Dictionary<int, List<Material>> ms)
        {
            foreach (var m in ms)
            {
                foreach (var a in m.Value)
                {
                    List<Material> materials;
                    if (m_appendMaterial.TryGetValue(m.Key, out materials))
                    {
                        if (materials.Contains(a) == false)
                        {
                            materials.Add(a);
                        }
                    }
                    else
                    {
                        materials = new List<Material>();
                        materials.Add(a);
                        m_appendMaterial.Add(m.Key, materials);
                    }
                }
            }
        }

        /// <summary>
        /// IsChange is raised only when a material is appended to an existing renderer entry;
        /// creating the first entry for a renderer does not set it.
        /// </summary>
        public void AddMaterial(Renderer r, Material m)
        {
            var id = r.GetInstanceID();
            List<Material> materials;
            if(m_appendMaterial.TryGetValue(id, out materials))
            {
                if (materials.Contains(m) == false)
                {
                    m_appendMaterial[id].Add(m);
                    IsChange = true;
                }
            }
            else
            {
                materials = new List<Material>();
                materials.Add(m);
                m_appendMaterial.Add(r.GetInstanceID(), materials);
            }
        }

        /// <summary>
        /// Sets IsChange whenever the renderer has an entry, even if m was not in its list; a
        /// renderer with no entry is ignored.
        /// </summary>
        public void RemoveMaterial(Renderer r, Material m)
        {
            var id = r.GetInstanceID();
            List<Material> materials;
            if (m_appendMaterial.TryGetValue(id, out materials))
            {
                materials.Remove(m);
                IsChange = true;
            }
        }

        public void ClearMaterial()
        {
            m_appendMaterial.Clear();
        }
    }
}
