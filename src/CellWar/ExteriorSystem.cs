/*
 * Drives the hit feedback on an entity's look each frame. When a component is flagged as hit, it
 * adds hit materials to its fight renderers, may spawn a pooled effect, and starts two timers: one
 * for the materials and one for a shake. On later frames both timers count down by
 * TimeLine.DeltaTime, taking the materials off and jittering the ExteriorTransform until they run
 * out. Whenever IsChange is set, the per-renderer lists in AppendMaterial are copied onto the
 * renderers. The static helpers pick a camp material set and add or remove one material across
 * FightRender, handing the list edits to the component.
 */
using SimpleECS;
using UnityEngine;
using System.Collections.Generic;
using BelriLix;

#region ExteriorSystem

namespace CellWar
{
    public class ExteriorSystem : EntitySystem
    {
        public ExteriorSystem() { }

        public override void Initialize(int id)
        {
            base.Initialize(id);

            AddUpdate<ExteriorComponent>(Process);

        }

        private void Process(ExteriorComponent component)
        {
            // Components with no fight renderer list are skipped entirely, timers included, since
            // the hit branch and the material copy both walk FightRender.
            if (null == component.FightRender)
                return;
            if (component.IsBeHit)
            {
                // A PingZhang hit skips the ordinary hit material and gets only its own effect
                // below. This flag is read here, before it is cleared further down.
                if (component.IsPingZhangBeHit == false)
                {
                    AddFightRenderMaterial(component, component.BeHitMaterial);
                }
                if (component.IsLingHunLianJieBeHit)
                {
                    AddFightRenderMaterial(component, component.BeHitLingHunLianJieMaterial);
                    component.IsLingHunLianJieBeHit = false;
                    // The effect spawns only when the render mode allows drawing. The flag above
                    // is cleared either way, so it acts once per hit.
                    if (Singleton<RenderSystem>.Instance.IsCanRender())
                    {
                        if (!PoolManager.Has("lianxian_hit"))
                        {
                            PoolManager.CreatePool("prefab/monster", "lianxian_hit", 5);
                        }
                        GameObject obj = PoolManager.TakeOut("lianxian_hit", component.Session.SessionData.Position+component.Session.SessionData.ConfigData.CenterPos,Quaternion.identity);

                        // Pooled objects come back out again, so the auto-destroy component is
                        // added and set to 1.5 seconds only the first time a given object is taken
                        // out.
                        if (!PoolManager.HasComponent<AutoDestroyObject>(obj))
                        {
                            AutoDestroyObject ado = PoolManager.AddComponent<AutoDestroyObject>(obj);
                            ado.AutoDestroy = true;
                            ado.LifeTime = 1.5f;
                        }
                    }
                }
                if (component.IsPingZhangBeHit)
                {
                    component.IsPingZhangBeHit = false;
                    if (Singleton<RenderSystem>.Instance.IsCanRender())
                    {
                        if (!PoolManager.Has("FX_Race04_M06_skill1"))
                        {
                            PoolManager.CreatePool("prefab/monster", "FX_Race04_M06_skill1", 5);
                        }
                        // Unlike the effect above, this one is placed at the session position
                        // without the CenterPos offset.
                        GameObject obj = PoolManager.TakeOut("FX_Race04_M06_skill1", component.Session.SessionData.Position, Quaternion.identity);

                        if (!PoolManager.HasComponent<AutoDestroyObject>(obj))
                        {
                            AutoDestroyObject ado = PoolManager.AddComponent<AutoDestroyObject>(obj);
                            ado.AutoDestroy = true;
                            ado.LifeTime = 1.5f;
                        }
                    }
                }
                component.IsBeHit = false;
                // Both timers restart even if an earlier hit is still running, so repeated hits
                // extend the flash and the shake.
                component.BeHitMTcounter = 0.2f;
                component.BeHitShakeCounter = component.Session.SessionData.ConfigData.BeHitShakeTime;

                Shake(component, true);
                component.IsChange = true;
            }
            else
            {
                if (component.BeHitMTcounter > 0f)
                {
                    component.BeHitMTcounter -= TimeLine.DeltaTime;
                    // Example: with DeltaTime 0.05 the counter goes 0.2, 0.15, 0.1, 0.05, about 0,
                    // so the hit materials come off roughly four frames after the hit. Both
                    // materials are removed because this code keeps no record of which one was
                    // added.
                    if (component.BeHitMTcounter <= 0f)
                    {
                        RemoveFightRenderMaterial(component, component.BeHitMaterial);

                        RemoveFightRenderMaterial(component, component.BeHitLingHunLianJieMaterial);
                    }
                }
                if (component.BeHitShakeCounter > 0f)
                {
                    component.BeHitShakeCounter -= TimeLine.DeltaTime;
                    Shake(component, true);
                    // On the last frame Shake is called with true and then false, so the transform
                    // ends at its rest position of zero.
                    if (component.BeHitShakeCounter <= 0)
                    {
                        Shake(component, false);
                    }
                }
            }


            // AppendMaterial is keyed by renderer instance ID. Renderers with no entry keep the
            // materials they already have.
            if (component.IsChange)
            {
                component.IsChange = false;
                for (int i = 0; i < component.FightRender.Count; i++)
                {
                    Renderer rr = component.FightRender[i];
                    if (rr != null)
                    {
                        int instanceId = rr.GetInstanceID();
                        List<Material> ms;
                        bool ret = component.AppendMaterial.TryGetValue(instanceId, out ms);
                        if (ret)
                        {
                            rr.materials = ms.ToArray();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shaking is disabled only when both the configured shake time and the shake distance are
        /// zero.
        /// </summary>
        private bool CanShake(ExteriorComponent component)
        {
            if (component.Session.SessionData.ConfigData.BeHitShakeTime == 0f
                && component.Session.SessionData.ConfigData.BeHitShakeDist == 0f)
            {
                return false;
            }
            return true;
        }

        private void Shake(ExteriorComponent component, bool bake)
        {
            if (CanShake(component) == false) { return; }
            if (component.ExteriorTransform != null)
            {
                if (bake)
                {
                    // Each call with bake true toggles between zero and a step back along local z.
                    // With BeHitShakeDist 0.1, successive frames give z = -0.1, 0, -0.1 and so on,
                    // which produces the jitter.
                    if (component.ExteriorTransform.localPosition != Vector3.zero)
                    {
                        component.ExteriorTransform.localPosition = new Vector3(0f, 0f, 0f);
                    }
                    else
                    {
                        component.ExteriorTransform.localPosition -= new Vector3(0f, 0f, component.Session.SessionData.ConfigData.BeHitShakeDist);
                    }
                }
                else
                {
                    component.ExteriorTransform.localPosition = new Vector3(0f, 0f, 0f);
                }
            }
        }


        /// <summary>
        /// For each renderer, the local player's camp gets BlueMaterial, CampType.Center gets
        /// GrayMaterial and any other camp gets RedMaterial. Each set is looked up by renderer
        /// instance ID, so the chosen dictionary must hold every renderer's ID. OriginalMaterial is
        /// pointed at the whole chosen dictionary.
        /// </summary>
        private static void SetOriginalMaterial(CampType camp, List<Renderer> rs, ExteriorComponent component)
        {
            for (int i = 0; i < rs.Count; i++)
            {
                Renderer rr = rs[i];
                if (rr != null)
                {
                    int instanceId = rr.GetInstanceID();
                    if (Singleton<GameData>.Instance.SelfSession.Camp == camp)
                    {
                        rr.materials = component.BlueMaterial[instanceId].ToArray();
                        component.OriginalMaterial = component.BlueMaterial;
                    }
                    else if (camp == CampType.Center)
                    {
                        // An empty gray set returns from the whole method, leaving this renderer
                        // and any later ones unchanged.
                        if (component.GrayMaterial.Count == 0) { return; }
                        rr.materials = component.GrayMaterial[instanceId].ToArray();
                        component.OriginalMaterial = component.GrayMaterial;
                    }
                    else
                    {
                        rr.materials = component.RedMaterial[instanceId].ToArray();
                        component.OriginalMaterial = component.RedMaterial;
                    }
                }
            }
        }

        public static void SetCampMaterial(CampType camp, ExteriorComponent component)
        {
            // Nothing happens without a current renderer list. Otherwise the camp set is applied
            // and then passed on to component.AddMaterial.
            if (component.CurrentRender == null) { return; }
            SetOriginalMaterial(camp, component.CurrentRender, component);
            component.AddMaterial(component.OriginalMaterial);
        }

        public static void AddFightRenderMaterial(ExteriorComponent component, Material m)
        {
            // Every entry in FightRender, null ones included, is passed to component.AddMaterial.
            // RemoveFightRenderMaterial mirrors this with RemoveMaterial.
            for (int i = 0; i < component.FightRender.Count; i++)
            {
                Renderer rr = component.FightRender[i];
                component.AddMaterial(rr, m);
            }
        }

        public static void RemoveFightRenderMaterial(ExteriorComponent component, Material m)
        {
            for (int i = 0; i < component.FightRender.Count; i++)
            {
                Renderer rr = component.FightRender[i];
                component.RemoveMaterial(rr, m);
            }
        }
    }

}
#endregion
