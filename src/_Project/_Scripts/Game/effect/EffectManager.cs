/*
 * Spawns pooled visual effects by prefab name from MyPoolManager's "Default" pool, parents each
 * one under a transform the caller supplies and places it with hard-coded local scale, position
 * and rotation. Most methods go through setParams, which parents the instance and, for a positive
 * lifetime, adds AutoDespawn; the per-car methods then pick placements by switching on carid.
 * Timed follow-ups run as coroutines on this component: the perfect-start effect chains a release
 * effect four seconds later, and the collision spark goes back to the pool after half a second.
 * The sparkTransform field is the only shared state and limits collision sparks to one at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TinyFrameWork;






/// <summary>
/// Reached through the MonoSingleton base, and being a component is what lets it run the
/// StartCoroutine calls below. Apart from sparkTransform it keeps no state between calls, so each
/// Play method is independent and every call spawns fresh instances.
/// </summary>
public class EffectManager : MonoSingleton<EffectManager>
{
    /// <summary>
    /// The collision spark that is currently alive, or null. MakeCollisionSpark refuses to spawn
    /// while this is set, and SparkSpawn clears it after returning the spark to the pool, so at
    /// most one spark exists at once.
    /// </summary>
    Transform sparkTransform;


    /// <summary>
    /// Shared second step after the pool spawns in this class. SetParent keeps the world pose by
    /// default, so the child's local values are recomputed against the new parent; that is why
    /// callers assign localScale, localPosition and localEulerAngles afterwards instead of relying
    /// on the pooled values. A null parent leaves the hierarchy as the pool left it.
    /// </summary>
    public void setParams(Transform child,Transform parent,float destroyTime)
    {
        if (parent != null)
        {
            child.SetParent(parent);
        }
        // Only a strictly positive lifetime attaches AutoDespawn. Zero, which is the default
        // everywhere, or a negative value adds nothing, and the effect's lifetime is then left to
        // the prefab or to the caller.
        if (destroyTime > 0)
        {
            // A new AutoDespawn is added on each call, and destroyTime is handed to its
            // InitDuration.
            AutoDespawn da = child.gameObject.AddComponent<AutoDespawn>();
            da.InitDuration(destroyTime);
        }
       
    }


    /// <summary>
    /// Generic entry point: spawns any prefab name from the "Default" pool and parents it, but sets
    /// no local transform, so the instance keeps the world pose it had when it came out of the
    /// pool.
    /// </summary>
    public void PlayEffect(string effectname, Transform parent, float destroyTime = 0)
    {
        // Spawn takes the prefab name and then the pool name; every spawn in this class uses the
        // "Default" pool.
        Transform effect = MyPoolManager.instance.Spawn(effectname, "Default");
        setParams(effect, parent, destroyTime);
    }

    /// <summary>
    /// 播放火焰加速拖尾蓝色或黄色
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="destroyTime"></param>
    public void PlaySpeedUpTailWeiZhu(Transform parent,int carid, float destroyTime = 0)
    {
        // Spawns two instances of the same prefab as a pair of emitters, both renamed to the
        // prefab name. Each is parented first and then zeroed, so an unlisted carid leaves both at
        // zero scale on the parent's origin rather than at leftover pool values.
        Transform effect1 = MyPoolManager.instance.Spawn("jiasuweiyanWeizhu", "Default");
        effect1.name = "jiasuweiyanWeizhu";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = Vector3.zero;
        effect1.transform.localPosition = Vector3.zero;
        effect1.transform.localEulerAngles = Vector3.zero;

        Transform effect2 = MyPoolManager.instance.Spawn("jiasuweiyanWeizhu", "Default");
        effect2.name = "jiasuweiyanWeizhu";
        setParams(effect2, parent, destroyTime);
        effect2.transform.localScale = Vector3.zero;
        effect2.transform.localPosition = Vector3.zero;
        effect2.transform.localEulerAngles = Vector3.zero;

        // All five listed carids get identical placements: scale (3, 1.3, 1.3), yaw -90, z -9
        // behind the parent. The two instances differ only in x, -0.214 versus -1.04.
        switch (carid)
        {
            case 100301:
                effect1.localScale = new Vector3(3f, 1.3f, 1.3f);
                effect1.localPosition = new Vector3(-0.214f, 0.197f, -9f);
                effect1.localEulerAngles = new Vector3(0, -90f, 0);

                effect2.localScale = new Vector3(3f, 1.3f, 1.3f);
                effect2.localPosition = new Vector3(-1.04f, 0.2f, -9f);
                effect2.localEulerAngles = new Vector3(0, -90f, 0);
                break;
            case 100201:
                effect1.localScale = new Vector3(3f, 1.3f, 1.3f);
                effect1.localPosition = new Vector3(-0.214f, 0.197f, -9f);
                effect1.localEulerAngles = new Vector3(0, -90f, 0);

                effect2.localScale = new Vector3(3f, 1.3f, 1.3f);
                effect2.localPosition = new Vector3(-1.04f, 0.2f, -9f);
                effect2.localEulerAngles = new Vector3(0, -90f, 0);
                break;
            case 100101:
                effect1.localScale = new Vector3(3f, 1.3f, 1.3f);
                effect1.localPosition = new Vector3(-0.214f, 0.197f, -9f);
                effect1.localEulerAngles = new Vector3(0, -90f, 0);

                effect2.localScale = new Vector3(3f, 1.3f, 1.3f);
                effect2.localPosition = new Vector3(-1.04f, 0.2f, -9f);
                effect2.localEulerAngles = new Vector3(0, -90f, 0);
                break;
            case 100501:
                effect1.localScale = new Vector3(3f, 1.3f, 1.3f);
                effect1.localPosition = new Vector3(-0.214f, 0.197f, -9f);
                effect1.localEulerAngles = new Vector3(0, -90f, 0);

                effect2.localScale = new Vector3(3f, 1.3f, 1.3f);
                effect2.localPosition = new Vector3(-1.04f, 0.2f, -9f);
                effect2.localEulerAngles = new Vector3(0, -90f, 0);
                break;
            case 100401:
                effect1.localScale = new Vector3(3f, 1.3f, 1.3f);
                effect1.localPosition = new Vector3(-0.214f, 0.197f, -9f);
                effect1.localEulerAngles = new Vector3(0, -90f, 0);

                effect2.localScale = new Vector3(3f, 1.3f, 1.3f);
                effect2.localPosition = new Vector3(-1.04f, 0.2f, -9f);
                effect2.localEulerAngles = new Vector3(0, -90f, 0);
                break;
        }
    }
    /// <summary>
    /// Spawns the start-boost effect at a fixed placement on the parent and then schedules the
    /// release effect. The zeroing block is overwritten at once by the scale and position below,
    /// and the rotation stays zero.
    /// </summary>
    public void PlayPerfectStartEffect(Transform parent, int carid, float destroyTime = 0)
    {
        Transform effect1 = MyPoolManager.instance.Spawn("qibujiasu", "Default");
        effect1.name = "qibujiasu";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = Vector3.zero;
        effect1.transform.localPosition = Vector3.zero;
        effect1.transform.localEulerAngles = Vector3.zero;

        // Uniform scale of 2.22222 with an offset of 3.64 up and 0.77 forward in the parent's
        // local space; carid does not change this placement.
        effect1.localScale = new Vector3(2.22222f , 2.22222f , 2.22222f);
        effect1.localPosition = new Vector3(0.08f, 3.64f, 0.77f);

        // Only parent and carid are passed on, and the release call inside the coroutine uses a
        // lifetime of 0. The coroutine belongs to this manager, so its lifetime follows this
        // component and not the caller's.
        StartCoroutine( PlayReleaseEffect(4.0f ,parent,carid));
    }

    /// <summary>
    /// Delay helper for PlayPerfectStartEffect. WaitForSeconds counts scaled game time, so with the
    /// 4.0 passed above the release effect appears four game-seconds after the start effect, on the
    /// same parent.
    /// </summary>
    IEnumerator PlayReleaseEffect(float t, Transform parent, int carid ,float destroyTime= 0)
    {
        yield return new WaitForSeconds(t);
        PlayReleasePerfectStartEffect(parent, carid,0);
    }

    /// <summary>
    /// Plays the release effect on the parent's origin with unit scale and no rotation. When called
    /// with the default destroyTime of 0, setParams adds no AutoDespawn, and the effect's lifetime
    /// comes only from the component added at the end, fixed at 2.0.
    /// </summary>
    public void PlayReleasePerfectStartEffect(Transform parent, int carid, float destroyTime = 0)
    {
        Transform effect1 = MyPoolManager.instance.Spawn("fang", "Default");
        effect1.name = "fang";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = Vector3.one;
        effect1.transform.localPosition = Vector3.zero;
        effect1.transform.localEulerAngles = Vector3.zero;

        effect1.gameObject.AddComponent<AutoDespawn>().InitDuration(2.0f);
    }



    /// <summary>
    /// 播放火焰加速拖尾蓝色
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="destroyTime"></param>
    public void PlaySpeedUpTailBlue(Transform parent, int carid, float destroyTime = 0)
    {
        // Same two-instance pattern as the tail pair above: both copies are parented and then
        // zeroed, so an unlisted carid leaves them collapsed on the parent's origin.
        Transform effect1 = MyPoolManager.instance.Spawn("jiasuweiyanblue", "Default");
        effect1.name = "jiasuweiyanblue";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = Vector3.zero;
        effect1.transform.localPosition = Vector3.zero;
        effect1.transform.localEulerAngles = Vector3.zero;

        Transform effect2 = MyPoolManager.instance.Spawn("jiasuweiyanblue", "Default");
        effect2.name = "jiasuweiyanblue";
        setParams(effect2, parent, destroyTime);
        effect2.transform.localScale = Vector3.zero;
        effect2.transform.localPosition = Vector3.zero;
        effect2.transform.localEulerAngles = Vector3.zero;

        // Every listed car uses scale (6, 3.5, 6), 0.5 up and 2 behind, mirrored across x at
        // ±0.44. effect1 takes the negative side for 100301 and 100201 and the positive side for
        // the others. Yaws of 180 and -180 are the same heading, so the differing signs do not
        // change the result.
        switch (carid)
        {
            case 100301:
                effect1.localScale = new Vector3(6.0f, 3.5f, 6.0f);
                effect1.localPosition = new Vector3(-0.44f, 0.5f, -2f);
                effect1.localEulerAngles = new Vector3(0, -180f, 0);

                effect2.localScale = new Vector3(6.0f, 3.5f, 6.0f);
                effect2.localPosition = new Vector3(0.44f, 0.5f, -2f);
                effect2.localEulerAngles = new Vector3(0, 180f, 0);
                break;
            case 100201:
                effect1.localScale = new Vector3(6.0f, 3.5f, 6.0f);
                effect1.localPosition = new Vector3(-0.44f, 0.5f, -2f);
                effect1.localEulerAngles = new Vector3(0, -180f, 0);

                effect2.localScale = new Vector3(6.0f, 3.5f, 6.0f);
                effect2.localPosition = new Vector3(0.44f, 0.5f, -2f);
                effect2.localEulerAngles = new Vector3(0, -180f, 0);
                break;
            case 100101:
                effect1.localScale = new Vector3(6.0f, 3.5f, 6.0f);
                effect1.localPosition = new Vector3(0.44f, 0.5f, -2f);
                effect1.localEulerAngles = new Vector3(0, 180f, 0);

                effect2.localScale = new Vector3(6.0f, 3.5f, 6.0f);
                effect2.localPosition = new Vector3(-0.44f, 0.5f, -2f);
                effect2.localEulerAngles = new Vector3(0, 180f, 0);
                break;
            case 100501:
                effect1.localScale = new Vector3(6.0f, 3.5f, 6.0f);
                effect1.localPosition = new Vector3(0.44f, 0.5f, -2f);
                effect1.localEulerAngles = new Vector3(0, -180f, 0);

                effect2.localScale = new Vector3(6.0f, 3.5f, 6.0f);
                effect2.localPosition = new Vector3(-0.44f, 0.5f, -2f);
                effect2.localEulerAngles = new Vector3(0, -180f, 0);
                break;
            case 100401:
                effect1.localScale = new Vector3(6.0f, 3.5f, 6.0f);
                effect1.localPosition = new Vector3(0.44f, 0.5f, -2f);
                effect1.localEulerAngles = new Vector3(0, -180f, 0);

                effect2.localScale = new Vector3(6.0f, 3.5f, 6.0f);
                effect2.localPosition = new Vector3(-0.44f, 0.5f, -2f);
                effect2.localEulerAngles = new Vector3(0, -180f, 0);
                break;
        }
    }

    /// <summary>
    /// 播放火焰加速拖尾黄色
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="destroyTime"></param>
    public void PlaySpeedUpTailYellow(Transform parent, int carid, float destroyTime = 0)
    {
        // Four instances: a mirrored pair of the short prefab and a mirrored pair of the "_chang"
        // variant. All four are parented and then zeroed.
        Transform effect1 = MyPoolManager.instance.Spawn("jiasuweiyanyellow", "Default");
        effect1.name = "jiasuweiyanyellow";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = Vector3.zero;
        effect1.transform.localPosition = Vector3.zero;
        effect1.transform.localEulerAngles = Vector3.zero;

        Transform effect2 = MyPoolManager.instance.Spawn("jiasuweiyanyellow", "Default");
        effect2.name = "jiasuweiyanyellow";
        setParams(effect2, parent, destroyTime);
        effect2.transform.localScale = Vector3.zero;
        effect2.transform.localPosition = Vector3.zero;
        effect2.transform.localEulerAngles = Vector3.zero;

        Transform effect3 = MyPoolManager.instance.Spawn("jiasuweiyanyellow_chang", "Default");
        effect3.name = "jiasuweiyanyellow_chang";
        setParams(effect3, parent, destroyTime);
        effect3.transform.localScale = Vector3.zero;
        effect3.transform.localPosition = Vector3.zero;
        effect3.transform.localEulerAngles = Vector3.zero;

        Transform effect4 = MyPoolManager.instance.Spawn("jiasuweiyanyellow_chang", "Default");
        effect4.name = "jiasuweiyanyellow_chang";
        setParams(effect4, parent, destroyTime);
        effect4.transform.localScale = Vector3.zero;
        effect4.transform.localPosition = Vector3.zero;
        effect4.transform.localEulerAngles = Vector3.zero;

        // Only case 100301 assigns all four instances. Every other listed carid sets effect1 and
        // effect2 only, so effect3 and effect4 keep the zero scale set above.
        switch (carid)
        {
            // The pairs sit symmetrically at x ±0.5, 0.67 up and 2.68 back, yawed -177 and 177, so
            // each side is turned 3 degrees off straight back. The long variant shares exactly the
            // same placements.
            case 100301:
                effect1.localScale = new Vector3(2.0f, 2.0f, 2.0f);
                effect1.localPosition = new Vector3(-0.5f, 0.67f, -2.68f);
                effect1.localEulerAngles = new Vector3(0, -177f, 0);

                effect2.localScale = new Vector3(2.0f, 2.0f, 2.0f);
                effect2.localPosition = new Vector3(0.5f, 0.67f, -2.68f);
                effect2.localEulerAngles = new Vector3(0, 177f, 0);

                effect3.localScale = new Vector3(2.0f, 2.0f, 2.0f);
                effect3.localPosition = new Vector3(-0.5f, 0.67f, -2.68f);
                effect3.localEulerAngles = new Vector3(0, -177f, 0);

                effect4.localScale = new Vector3(2.0f, 2.0f, 2.0f);
                effect4.localPosition = new Vector3(0.5f, 0.67f, -2.68f);
                effect4.localEulerAngles = new Vector3(0, 177f, 0);
                break;

            // From here the per-car values are placed by hand and are not always symmetric. For
            // 100101 the two x offsets are 0.386 and -0.368, so changing one side does not carry
            // over to the other.
            case 100201:
                effect1.localScale = new Vector3(3.5f, 3.5f, 3.5f);
                effect1.localPosition = new Vector3(-0.406f, 0.501f, -2.151f);
                effect1.localEulerAngles = new Vector3(0, -180f, 0);

                effect2.localScale = new Vector3(3.5f, 3.5f, 3.5f);
                effect2.localPosition = new Vector3(0.406f, 0.501f, -2.151f);
                effect2.localEulerAngles = new Vector3(0, -180f, 0);

                break;
            case 100101:
                effect1.localScale = new Vector3(2.4f, 2.4f, 2.4f);
                effect1.localPosition = new Vector3(0.386f, 0.451f, -2.02f);
                effect1.localEulerAngles = new Vector3(0, 180f, 0);

                effect2.localScale = new Vector3(2.4f, 2.4f, 2.4f);
                effect2.localPosition = new Vector3(-0.368f, 0.47f, -2.02f);
                effect2.localEulerAngles = new Vector3(0, 180f, 0);
                break;
            case 100501:
                effect1.localScale = new Vector3(3.0f, 3.0f, 3.0f);
                effect1.localPosition = new Vector3(0.45f, 0.45f, -2.29f);
                effect1.localEulerAngles = new Vector3(0, -180f, 0);

                effect2.localScale = new Vector3(3.0f, 3.0f, 3.0f);
                effect2.localPosition = new Vector3(-0.45f, 0.45f, -2.29f);
                effect2.localEulerAngles = new Vector3(0, -180f, 0);
                break;
            case 100401:
                effect1.localScale = new Vector3(2.0f, 2.0f, 2.0f);
                effect1.localPosition = new Vector3(0.253f, 0.667f, -2.606f);
                effect1.localEulerAngles = new Vector3(0, -180f, 0);

                effect2.localScale = new Vector3(2.0f, 2.0f, 2.0f);
                effect2.localPosition = new Vector3(-0.354f, 0.681f, -2.604f);
                effect2.localEulerAngles = new Vector3(0, -179.18f, 0);
                break;
        }
        
    }


    /// <summary>
    /// 火星
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="destroyTime"></param>
    public void PlaySpeedUpSpark(Transform parent, int carid, float destroyTime = 0)
    {
        // Two spark instances, parented and zeroed, then placed per car. Every listed car uses the
        // offset (±0.471, 0.327, -2.48) and differs mainly in uniform scale, from 2 up to 3.5.
        Transform effect1 = MyPoolManager.instance.Spawn("jiasuhuoxing", "Default");
        effect1.name = "jiasuhuoxing";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = Vector3.zero;
        effect1.transform.localPosition = Vector3.zero;
        effect1.transform.localEulerAngles = Vector3.zero;

        Transform effect2 = MyPoolManager.instance.Spawn("jiasuhuoxing", "Default");
        effect2.name = "jiasuhuoxing";
        setParams(effect2, parent, destroyTime);
        effect2.transform.localScale = Vector3.zero;
        effect2.transform.localPosition = Vector3.zero;
        effect2.transform.localEulerAngles = Vector3.zero;
        

        // effect1 takes the positive x side only for 100501. An unlisted carid leaves both
        // instances at zero scale.
        switch (carid)
        {
            case 100301:
                effect1.localScale = new Vector3(2, 2, 2);
                effect1.localPosition = new Vector3(-0.471f, 0.327f, -2.48f);
                effect1.localEulerAngles = new Vector3(0, -180f, 0);

                effect2.localScale = new Vector3(2, 2, 2);
                effect2.localPosition = new Vector3(0.471f, 0.327f, -2.48f);
                effect2.localEulerAngles = new Vector3(0, 180f, 0);
                break;

            case 100201:
                effect1.localScale = new Vector3(3.5f, 3.5f, 3.5f);
                effect1.localPosition = new Vector3(-0.471f, 0.327f, -2.48f);
                effect1.localEulerAngles = new Vector3(0, -180f, 0);

                effect2.localScale = new Vector3(3.5f, 3.5f, 3.5f);
                effect2.localPosition = new Vector3(0.471f, 0.327f, -2.48f);
                effect2.localEulerAngles = new Vector3(0, -180f, 0);
                break;
            case 100101:
                // 凯尔
                effect1.localScale = new Vector3(2.4f, 2.4f, 2.4f);
                effect1.localPosition = new Vector3(-0.471f, 0.327f, -2.48f);
                effect1.localEulerAngles = new Vector3(0, 180f, 0);

                effect2.localScale = new Vector3(2.4f, 2.4f, 2.4f);
                effect2.localPosition = new Vector3(0.471f, 0.327f, -2.48f);
                effect2.localEulerAngles = new Vector3(0, 180f, 0);
                break;
            case 100501:
                // 利姆
                effect1.localScale = new Vector3(3.0f, 3.0f, 3.0f);
                effect1.localPosition = new Vector3(0.471f, 0.327f, -2.48f);
                effect1.localEulerAngles = new Vector3(0, -180f, 0);

                effect2.localScale = new Vector3(3.0f, 3.0f, 3.0f);
                effect2.localPosition = new Vector3(-0.471f, 0.327f, -2.48f);
                effect2.localEulerAngles = new Vector3(0, -180f, 0);
                break;
            case 100401:
                effect1.localScale = new Vector3(2, 2, 2);
                effect1.localPosition = new Vector3(-0.471f, 0.327f, -2.48f);
                effect1.localEulerAngles = new Vector3(0, -180f, 0);

                effect2.localScale = new Vector3(2, 2, 2);
                effect2.localPosition = new Vector3(0.471f, 0.327f, -2.48f);
                effect2.localEulerAngles = new Vector3(0, -180f, 0);
                break;
        }
    }

    /// <summary>
    /// 播放加速风线-黄色
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="destroyTime"></param>
    public void PlaySpeedUpLineNewYellow(Transform parent, int carid, float destroyTime = 0)
    {
        // Single wind-line instance. Unlike the other per-car methods it is not zeroed before the
        // switch, so an unlisted carid keeps whatever local transform parenting produced.
        Transform effect1 = MyPoolManager.instance.Spawn("jiasufengxiannewyellow", "Default");
        effect1.name = "jiasufengxiannewyellow";
        setParams(effect1, parent, destroyTime);

        // Each listed carid gets the same placement: scale (1.24, 0.51, 2), 1 up and 3.04 behind,
        // turned to face backward.
        switch (carid)
        {
            case 100301:
                effect1.localScale = new Vector3(1.24f, 0.51f, 2f);
                effect1.localPosition = new Vector3(0, 1, -3.04f);
                effect1.localEulerAngles = new Vector3(0, -180f, 0);
                break;
            case 100201:
                effect1.localScale = new Vector3(1.24f, 0.51f, 2f);
                effect1.localPosition = new Vector3(0, 1, -3.04f);
                effect1.localEulerAngles = new Vector3(0, -180f, 0);
                break;
            case 100101:
                effect1.localScale = new Vector3(1.24f, 0.51f, 2f);
                effect1.localPosition = new Vector3(0, 1, -3.04f);
                effect1.localEulerAngles = new Vector3(0, -180f, 0);
                break;
            case 100501:
                effect1.localScale = new Vector3(1.24f, 0.51f, 2f);
                effect1.localPosition = new Vector3(0, 1, -3.04f);
                effect1.localEulerAngles = new Vector3(0, -180f, 0);
                break;
            case 100401:
                effect1.localScale = new Vector3(1.24f, 0.51f, 2f);
                effect1.localPosition = new Vector3(0, 1, -3.04f);
                effect1.localEulerAngles = new Vector3(0, -180f, 0);
                break;
        }  
    }

    /// <summary>
    /// 播放加速风线-蓝色
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="destroyTime"></param>
    public void PlaySpeedUpLineBlue(Transform parent, int carid, float destroyTime = 0)
    {
    }

    /// <summary>
    /// 播放加速风线-黄色
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="destroyTime"></param>
    public void PlaySpeedUpLineYellow(Transform parent, int carid, float destroyTime = 0)
    {
    }



    /// <summary>
    /// 播放加速W文字
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="destroyTime"></param>
    public void PlaySpeedUpJiya(Transform parent, float destroyTime = 0)
    {
    }

    /// <summary>
    /// 播放加速前边方块加速
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="destroyTime"></param>
    public void PlaySpeedUpFrontBlue(Transform parent, float destroyTime = 0)
    {
        // Fixed placement for every car: scale (3, 3, 4) at a local offset of (-3.64, -3.51,
        // 1.27), with no rotation.
        Transform effect1 = MyPoolManager.instance.Spawn("jiasuqianblue", "Default");
        effect1.name = "jiasuqianblue";
        setParams(effect1, parent, destroyTime);

        effect1.localScale = new Vector3(3, 3, 4);
        effect1.localPosition = new Vector3(-3.64f, -3.51f, 1.27f);
        effect1.localEulerAngles = new Vector3(0, 0, 0);
    }

    /// <summary>
    /// 播放加速前边方块加速
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="destroyTime"></param>
    public void PlaySpeedUpFrontYellow(Transform parent, float destroyTime = 0)
    {
        // Fixed placement with uniform scale 8, raised 0.71, turned -180 to face backward from the
        // parent.
        Transform effect1 = MyPoolManager.instance.Spawn("jiasuqianyellow", "Default");
        effect1.name = "jiasuqianyellow";
        setParams(effect1, parent, destroyTime);

        effect1.localScale = new Vector3(8,8,8);
        effect1.localPosition = new Vector3(0, 0.71f, -0.04f);
        effect1.localEulerAngles = new Vector3(0, -180, 0);
    }
    
    /// <summary>
    /// 播放闪电
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="destroyTime"></param>
    public void PlaySpeedUpLighting(Transform parent, float destroyTime = 0)
    {
        // Fixed placement: scale 2, 0.5 up, 2.6 behind, yaw 180.
        Transform effect1 = MyPoolManager.instance.Spawn("jiasushandian", "Default");
        effect1.name = "jiasushandian";
        setParams(effect1, parent, destroyTime);

        effect1.localScale = new Vector3(2,2,2);
        effect1.localPosition = new Vector3(0, 0.5f, -2.6f);
        effect1.localEulerAngles = new Vector3(0, 180, 0);
    }



    /// <summary>
    /// 播放加速尾灯蓝色
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="destroyTime"></param>
    public void PlaySpeedUpWeidengBlue(Transform parent, int carid, float destroyTime = 0)
    {
        // Tail-light pair with the same zero-then-switch pattern. Every listed car uses scale
        // (1.78, 0.2, 4), rotation (-90, 90, 0) and z near -6.17, and only the hand-tuned x and y
        // of each light differ.
        Transform effect1 = MyPoolManager.instance.Spawn("jiasuweidengblue", "Default");
        effect1.name = "jiasuweidengblue";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = Vector3.zero;
        effect1.transform.localPosition = Vector3.zero;
        effect1.transform.localEulerAngles = Vector3.zero;

        Transform effect2 = MyPoolManager.instance.Spawn("jiasuweidengblue", "Default");
        effect2.name = "jiasuweidengblue";
        setParams(effect2, parent, destroyTime);
        effect2.transform.localScale = Vector3.zero;
        effect2.transform.localPosition = Vector3.zero;
        effect2.transform.localEulerAngles = Vector3.zero;

        switch (carid)
        {
            case 100301:
                // Example for 100301: the left light sits at x -0.764 and the right at 0.779, a
                // spread of 1.543 that is slightly off-centre.
                effect1.localScale = new Vector3(1.78f, 0.2f, 4f);
                effect1.localPosition = new Vector3(-0.764f, 0.773f, -6.17f);
                effect1.localEulerAngles = new Vector3(-90f, 90f, 0f);

                effect2.localScale = new Vector3(1.78f, 0.2f, 4f);
                effect2.localPosition = new Vector3(0.779f, 0.764f, -6.17f);
                effect2.localEulerAngles = new Vector3(-90f, 90f, 0f);
                break;
            case 100201:

                effect1.localScale = new Vector3(1.78f, 0.2f, 4f);
                effect1.localPosition = new Vector3(0.56f, 0.96f, -6.17f);
                effect1.localEulerAngles = new Vector3(-90f, 90f, 0f);

                effect2.localScale = new Vector3(1.78f, 0.2f, 4f);
                effect2.localPosition = new Vector3(-0.676f, 0.96f, -6.17f);
                effect2.localEulerAngles = new Vector3(-90f, 90f, 0f);
                break;
            case 100101:
                effect1.localScale = new Vector3(1.78f, 0.2f, 4f);
                effect1.localPosition = new Vector3(0.46f, 0.93f, -6.42f);
                effect1.localEulerAngles = new Vector3(-90f, 90f, 0f);

                effect2.localScale = new Vector3(1.78f, 0.2f, 4f);
                effect2.localPosition = new Vector3(-0.7f, 0.831f, -6.17f);
                effect2.localEulerAngles = new Vector3(-90f, 90f, 0f);
                break;
            case 100501:
                effect1.localScale = new Vector3(1.78f, 0.2f, 4f);
                effect1.localPosition = new Vector3(0.742f, 0.759f, -6.17f);
                effect1.localEulerAngles = new Vector3(-90f, 90f, 0f);

                effect2.localScale = new Vector3(1.78f, 0.2f, 4f);
                effect2.localPosition = new Vector3(-0.742f, 0.759f, -6.17f);
                effect2.localEulerAngles = new Vector3(-90f, 90f, 0f);

                break;
            case 100401:
                effect1.localScale = new Vector3(1.78f, 0.2f, 4f);
                effect1.localPosition = new Vector3(0.924f, 0.6f, -6.17f);
                effect1.localEulerAngles = new Vector3(-90f, 90f, 0f);

                effect2.localScale = new Vector3(1.78f, 0.2f, 4f);
                effect2.localPosition = new Vector3(-0.966f, 0.6f, -6.17f);
                effect2.localEulerAngles = new Vector3(-90f, 90f, 0f);
                break;
            
        }
    }

    /// <summary>
    /// 播放加速尾灯黄色
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="destroyTime"></param>
    public void PlaySpeedUpWeidengYellow(Transform parent, int carid, float destroyTime = 0)
    {
        // Yellow tail-light pair, zeroed and then placed per car, so an unlisted carid leaves both
        // at zero scale. Scales run from 1 for 100301 to 3 for 100201; 100301 is also the only car
        // whose pair is yawed -177 and 177 on opposite sides.
        Transform effect1 = MyPoolManager.instance.Spawn("jiasuweidenyellow", "Default");
        effect1.name = "jiasuweidenyellow";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = Vector3.zero;
        effect1.transform.localPosition = Vector3.zero;
        effect1.transform.localEulerAngles = Vector3.zero;

        Transform effect2 = MyPoolManager.instance.Spawn("jiasuweidenyellow", "Default");
        effect2.name = "jiasuweidenyellow";
        setParams(effect2, parent, destroyTime);
        effect2.transform.localScale = Vector3.zero;
        effect2.transform.localPosition = Vector3.zero;
        effect2.transform.localEulerAngles = Vector3.zero;

        switch (carid)
        {
            case 100301:
                effect1.localScale = new Vector3(1f, 1f, 1f);
                effect1.localPosition = new Vector3(-0.44f, 1.12f, -3.7f);
                effect1.localEulerAngles = new Vector3(0, -177f, 0f);

                effect2.localScale = new Vector3(1f, 1f, 1f);
                effect2.localPosition = new Vector3(0.474f, 1.063f, -3.379f);
                effect2.localEulerAngles = new Vector3(0, 177f, 0);
                break;
            case 100201:
       
                effect1.localScale = new Vector3(3f, 3f, 3f);
                effect1.localPosition = new Vector3(0.137f, 0.877f, -2.22f);
                effect1.localEulerAngles = new Vector3(0, -180f, 0);

                effect2.localScale = new Vector3(3f, 3f, 3f);
                effect2.localPosition = new Vector3(-0.114f, 0.877f, -2.22f);
                effect2.localEulerAngles = new Vector3(0, -180f, 0);
                break;
            case 100101:
                effect1.localScale = new Vector3(2.4f, 2.4f, 2.4f);
                effect1.localPosition = new Vector3(0.552f, 0.775f, -2.381f);
                effect1.localEulerAngles = new Vector3(0, 180f, 0);

                effect2.localScale = new Vector3(2.4f, 2.4f, 2.4f);
                effect2.localPosition = new Vector3(-0.489f, 0.831f, -2.559f);
                effect2.localEulerAngles = new Vector3(0, -180f, 0);
                break;
            case 100501:

                effect1.localScale = new Vector3(2f, 2f, 2f);
                effect1.localPosition = new Vector3(0.45f, 0.45f, -2.29f);
                effect1.localEulerAngles = new Vector3(0, -180f, 0);

                effect2.localScale = new Vector3(2f, 2f, 2f);
                effect2.localPosition = new Vector3(-0.45f, 0.45f, -2.29f);
                effect2.localEulerAngles = new Vector3(0, -180f, 0);
                break;
            case 100401:
                effect1.localScale = new Vector3(2f, 2f, 2f);
                effect1.localPosition = new Vector3(0.924f, 0.6f, -2.379f);
                effect1.localEulerAngles = new Vector3(0, -180f, 0);

                effect2.localScale = new Vector3(2f, 2f, 2f);
                effect2.localPosition = new Vector3(-0.966f, 0.6f, -2.343f);
                effect2.localEulerAngles = new Vector3(0, -180f, 0);
                break;
        }
    }

    /// <summary>
    /// 制造碰撞火花
    /// </summary>
    /// <param name="m_gmKart"></param>
    /// <param name="contPos"></param>
    public void MakeCollisionSpark(Transform m_gmKart, Vector3 contPos)
    {
        // Guard: while a spark is alive, further collisions are ignored, so repeated contacts
        // within the 0.5 second window produce a single spark.
        if (sparkTransform != null) return;
        // The new spark is stored in the field at once, so the guard above sees it on the very
        // next call.
        sparkTransform = MyPoolManager.instance.Spawn("huohua", "Default");
        // Assigning parent keeps the world pose, and the next line moves the spark to the contact
        // point in world space, so afterwards the spark moves with the kart from where the hit
        // happened.
        sparkTransform.parent = m_gmKart;
        sparkTransform.position = contPos;
        // Rotation and scale are local to the kart: aligned with it and doubled relative to it.
        sparkTransform.localEulerAngles = Vector3.zero;
        sparkTransform.localScale = Vector3.one * 2;
        // The coroutine is started by method name, so renaming SparkSpawn silently stops the
        // cleanup. sparkTransform then stays set and blocks every later spark.
        StartCoroutine("SparkSpawn");
    }

    /// <summary>
    /// Returns the spark to the "Default" pool after half a second of game time and clears the
    /// field, so the next collision can spawn again.
    /// </summary>
    IEnumerator SparkSpawn()
    {
        yield return new WaitForSeconds(0.5f);
        // Unity's null comparison is also true for a destroyed object. If the kart and its child
        // spark were destroyed during the wait, Despawn is skipped, and the guard in
        // MakeCollisionSpark also treats the stale reference as null.
        if( sparkTransform != null)
        {
            MyPoolManager.instance.Despawn(sparkTransform, "Default");
            sparkTransform = null;
        }
        
    }
    
    /// <summary>
    /// 火焰轨迹
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="destroyTime"></param>
    public void PlaySkidMark(Transform parent, float destroyTime = 0)
    {
        // Both marks are spawned with a null parent, so they stay in the world where they are
        // placed and do not move with the car.
        Transform effect1 = MyPoolManager.instance.Spawn("skidmark", "Default");
        effect1.name = "skidmark1";
        setParams(effect1, null, destroyTime);
        // The left and right marks sit at x ±0.226 from the parent's origin along the parent's own
        // axes, raised 0.07; GetRelativePosition turns that offset into a world point.
        effect1.transform.position = GetRelativePosition(parent, 0.226f, 0.07f, 0.312f );
        effect1.transform.localScale = new Vector3(0.1f, 2.0f, 1.0f);
        // The mark copies the parent's world rotation and then turns 90 degrees about its own X
        // axis. This maps its local Y, scaled 2.0, onto the parent's forward direction and its
        // local Z onto down, so the 0.1 by 2.0 footprint lies in the parent's ground plane and
        // runs lengthwise with it.
        effect1.transform.eulerAngles = parent.transform.eulerAngles;
        effect1.transform.Rotate(new Vector3(90f,0f,0f), Space.Self);

        Transform effect2 = MyPoolManager.instance.Spawn("skidmark", "Default");
        effect2.name = "skidmark1";
        setParams(effect2, null, destroyTime);
        // The right mark's forward offset is 0.348 against 0.312 for the left, so the pair is
        // slightly staggered. Both instances share the name skidmark1.
        effect2.transform.position = GetRelativePosition(parent, -0.226f, 0.07f, 0.348f);
        effect2.transform.localScale = new Vector3(0.1f, 2.0f, 1.0f);
        effect2.transform.eulerAngles = parent.transform.eulerAngles;
        effect2.transform.Rotate(new Vector3(90f, 0f, 0f), Space.Self);
    }

    /// <summary>
    /// Converts an offset given along the transform's own right, up and forward axes into a world
    /// position. Those axis vectors have unit length, so the transform's scale does not stretch the
    /// offset, unlike TransformPoint.
    /// </summary>
    public Vector3 GetRelativePosition(Transform tran, float x, float y, float z)
    {
        Vector3 v_up = tran.up;
        Vector3 v_right = tran.right;
        Vector3 v_forward = tran.forward;

        Vector3.Normalize(v_up);
        Vector3.Normalize(v_right);
        Vector3.Normalize(v_forward);

        // Example: with tran at (10, 0, 0) and no rotation, x 0.226, y 0.07 and z 0.312 give
        // (10.226, 0.07, 0.312). With a yaw of 90, right becomes -Z and forward +X, giving
        // (10.312, 0.07, -0.226).
        return tran.position + v_up * y + v_right * x + v_forward * z;
    }


    /// <summary>
    /// 播放护盾效果
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="destroyTime"></param>
    public void PlayShieldEffect(Transform parent, float destroyTime = 0)
    {
        // Replaces an existing shield instead of stacking a second one: a direct child named
        // "baohudun" is looked up and destroyed. The new instance gets that same name below, which
        // is what lets the next call find it.
        if(parent.FindChild("baohudun")!=null)
        {
            // Destroy with zero delay removes the old shield at the end of the current frame, so
            // for the rest of this frame the old and new shields are both children with the same
            // name.
            Destroy(parent.FindChild("baohudun").gameObject, 0.0f);
        }
        Transform effect1 = MyPoolManager.instance.Spawn("shield", "Default");
        effect1.name = "baohudun";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = new Vector3(3.0f, 3.0f, 3.0f);
        effect1.transform.localPosition = new Vector3(0, -0.07f,-0.23f);
        effect1.transform.localRotation = Quaternion.identity;
    }

    public void PlaySmokeEffect(Transform parent, float destroyTime = 0)
    {
        // Smoke is neither parented nor passed through setParams. It copies the parent's world
        // position once and stays there when the parent moves.
        Transform effect1 = MyPoolManager.instance.Spawn("smoke", "Default");
        effect1.name = "smoke";
        effect1.transform.position = parent.transform.position;
        // Subtracting the Euler angles turns the smoke 30 degrees less in yaw than the parent; for
        // example, a parent yaw of 90 gives 60.
        effect1.transform.eulerAngles = parent.eulerAngles - new Vector3(0, 30, 0);

        // Removed with Destroy after destroyTime seconds; with the default of 0 the smoke lasts
        // only until the end of the current frame.
        Destroy(effect1.gameObject, destroyTime);
    }

    /// <summary>
    /// Explosion placed 2.5 ahead of the parent and 0.13 to its left, at triple scale.
    /// PlayRocketExplode below uses the same prefab at unit scale on the parent's origin.
    /// </summary>
    public void PlayExplode(Transform parent, float destroyTime = 0)
    {
        Transform effect1 = MyPoolManager.instance.Spawn("baozha", "Default");
        effect1.name = "baozha";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = new Vector3(3.0f, 3.0f, 3.0f);
        effect1.transform.localPosition = new Vector3(-0.13f , 0f, 2.5f);
        effect1.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
    }

    public void PlayRocketExplode(Transform parent, float destroyTime = 0)
    {
        Transform effect1 = MyPoolManager.instance.Spawn("baozha", "Default");
        effect1.name = "baozha";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        effect1.transform.localPosition = new Vector3(0f, 0f, 0f);
        effect1.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
    }

    /// <summary>
    /// Click feedback at a point given in the parent's local space, shifted 1 right and 2 up: a pos
    /// of (10, 20, 0) ends at (11, 22, 0). PlayClickYellow applies the same offset to another
    /// prefab.
    /// </summary>
    public void PlayClick(Transform parent , Vector3 pos ,float destroyTime = 0)
    {
        Transform effect1 = MyPoolManager.instance.Spawn("clickbtn", "Default");
        effect1.name = "clickbtn";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        effect1.transform.localPosition = new Vector3(pos.x+1f , pos.y + 2f, pos.z );
        effect1.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
    }

    public void PlayClickYellow(Transform parent, Vector3 pos, float destroyTime = 0)
    {
        Transform effect1 = MyPoolManager.instance.Spawn("clickbtnyellow", "Default");
        effect1.name = "clickbtnyellow";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        effect1.transform.localPosition = new Vector3(pos.x + 1f, pos.y + 2f, pos.z);
        effect1.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
    }

    /// <summary>
    /// Placed on the parent's origin with unit scale and no rotation, so where it appears depends
    /// on the parent alone.
    /// </summary>
    public void PlayCarUpgradeEffect(Transform parent, Vector3 pos, float destroyTime = 0)
    {
        Transform effect1 = MyPoolManager.instance.Spawn("CheLiangShengJi", "Default");
        effect1.name = "CheLiangShengJi";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        effect1.transform.localPosition = new Vector3(0, 0 , 0);
        effect1.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
    }

    /// <summary>
    /// 拾取道具--显示
    /// </summary>
    public void PlayPickItemBox(Transform parent, float destroyTime = 0)
    {
        // The instance is renamed "chidaoju" rather than keeping its pool key; PlayPickNitro and
        // PlayPickBlock follow the same pattern with their own names.
        Transform effect1 = MyPoolManager.instance.Spawn("roadboxeffect", "Default");
        effect1.name = "chidaoju";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        effect1.transform.localPosition = new Vector3(0.02f, 0.48f, 1.08f);
        effect1.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
    }

    /// <summary>
    /// 拾取氮气--显示
    /// </summary>
    public void PlayPickNitro(Transform parent, float destroyTime = 0)
    {
        // Same as the item-box pickup, placed higher: 1.1 up and 0.9 forward.
        Transform effect1 = MyPoolManager.instance.Spawn("nitroeff", "Default");
        effect1.name = "chidanqi";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        effect1.transform.localPosition = new Vector3(0.02f, 1.1f, 0.9f);
        effect1.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
    }

    /// <summary>
    /// Placed 1.521 to the left of the parent's origin and 0.22 up, in local space.
    /// </summary>
    public void GetGameItemEffect(Transform parent, float destroyTime = 0)
    {
        Transform effect1 = MyPoolManager.instance.Spawn("getGameItem 1", "Default");
        effect1.name = "getGameItem 1";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        effect1.transform.localPosition = new Vector3(-1.521f, 0.22f, 0f);
        effect1.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
    }

    public void GetGameItemEffect1(Transform parent, float destroyTime = 0)
    {
        Transform effect1 = MyPoolManager.instance.Spawn("getGameItem 2", "Default");
        effect1.name = "getGameItem 2";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        // Unlike the sibling methods this assigns the world position, so (-0.061, 0.204, 0) is a
        // point in world space and the parent's placement does not shift it.
        effect1.transform.position = new Vector3(-0.061f, 0.204f, 0f);
        effect1.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
    }


    /// <summary>
    /// 拾取路障--显示
    /// </summary>
    public void PlayPickBlock(Transform parent, float destroyTime = 0)
    {
        // Same pickup pattern, 0.8 up and 0.9 forward, with the instance renamed "chiluzhang".
        Transform effect1 = MyPoolManager.instance.Spawn("blockeff", "Default");
        effect1.name = "chiluzhang";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        effect1.transform.localPosition = new Vector3(0.02f, 0.8f, 0.9f);
        effect1.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
    }
    
    /// <summary>
    /// 换装成功特效
    /// </summary>
    public void PlayChangeSuccess(Transform parent, float destroyTime = 0)
    {
      
    }

    /// <summary>
    /// 换装失败特效
    /// </summary>
    public void PlayChangeFail(Transform parent, float destroyTime = 0)
    {
       
    }

    public void PlayEquipSuccess(Transform parent,int x,int y , float destroyTime = 0)
    {
        Transform effect1 = MyPoolManager.instance.Spawn("zhuangpeichenggong", "Default");
        effect1.name = "zhuangpeichenggong";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = Vector3.one;
        // The integer x and y become a local position on the parent with z fixed at 0.
        // PlayGetReward below does the same, where the two-argument Vector3 constructor also
        // leaves z at 0.
        effect1.transform.localPosition = new Vector3(x, y , 0);
        effect1.transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// Raised 1.29 above the parent's origin at scale 1.5, with no rotation.
    /// </summary>
    public void PlayHurricanHit(Transform parent ,float destroyTime = 0)
    {
        Transform effect1 = MyPoolManager.instance.Spawn("hurricanhit", "Default");
        effect1.name = "hurricanhit";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = Vector3.one * 1.5f;
        effect1.transform.localPosition = new Vector3(0,1.29f,0);
        effect1.transform.localEulerAngles = Vector3.zero;
    }

    public void PlayPerfectStart(Transform parent, float destroyTime = 0)
    {
        
    }

    public void PlayGetReward(Transform parent, int x , int y , float destroyTime = 0)
    {
        Transform effect1 = MyPoolManager.instance.Spawn("GetRewardEffect", "Default");
        effect1.name = "GetRewardEffect";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = Vector3.one;
        effect1.transform.localPosition = new Vector3(x , y );
        effect1.transform.localEulerAngles = Vector3.zero;
    }
    
    //发射子弹
    public void PlayShiFa(Transform parent, float destroyTime = 0)
    {
        // Spawned 2.54 ahead of the parent's origin at scale 2.22.
        Transform effect1 = MyPoolManager.instance.Spawn("shifa", "Default");
        effect1.name = "shifa";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = new Vector3(2.22f,2.22f,2.22f);
        effect1.transform.localPosition = new Vector3(0, 0, 2.54f);
        effect1.transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// 拾取道具给玩家的提示
    /// </summary>
    public void PlayInGameGetItemTip(Transform parent, string name , int id, float destroyTime = 0)
    {
        // Pooled tip instances can be reused. After Init fills in the name and id, every
        // TweenAlpha and TweenPosition in the hierarchy is rewound with ResetToBeginning and
        // enabled, so each showing replays the tweens from their start.
        Transform effect1 = MyPoolManager.instance.Spawn("InGameGetItemTip", "Default");
        effect1.name = "InGameGetItemTip";
        setParams(effect1, parent, destroyTime);
        // GetComponentInChildren searches the spawned object and its children. The prefab must
        // carry an InGameGetItemTip somewhere in that hierarchy, or the Init call throws.
        effect1.GetComponentInChildren<InGameGetItemTip>().Init(name, id);
        var alphas = effect1.GetComponentsInChildren<TweenAlpha>();
        for(int i = 0 ; i < alphas.Length ; i++)
        {
            alphas[i].ResetToBeginning();
            alphas[i].enabled = true;
        }
        var positions = effect1.GetComponentsInChildren<TweenPosition>();
        for (int i = 0; i < positions.Length; i++)
        {
            positions[i].ResetToBeginning();
            positions[i].enabled = true;
        }
        // Placed 250 units above the parent's origin at 0.8 scale, in the parent's local space.
        effect1.transform.localScale = Vector3.one * 0.8f;
        effect1.transform.localPosition = new Vector3(0 , 250 , 0);
        effect1.transform.localEulerAngles = Vector3.zero;
    }
    
    /// <summary>
    /// 拾取道具给被袭击玩家的提示
    /// </summary>
    public void PlayInGameHitItemTip(Transform parent, string name, int id, float destroyTime = 0)
    {
        // Same flow as PlayInGameGetItemTip, but for the notice shown to the player who was hit.
        // The spawned hierarchy needs an InGameHitItemTip component.
        Transform effect1 = MyPoolManager.instance.Spawn("InGameHitItemTip", "Default");
        effect1.name = "InGameHitItemTip";
        setParams(effect1, parent, destroyTime);
        effect1.GetComponentInChildren<InGameHitItemTip>().Init(name, id);
        var alphas = effect1.GetComponentsInChildren<TweenAlpha>();
        for (int i = 0; i < alphas.Length; i++)
        {
            alphas[i].ResetToBeginning();
            alphas[i].enabled = true;
        }
        var positions = effect1.GetComponentsInChildren<TweenPosition>();
        for (int i = 0; i < positions.Length; i++)
        {
            positions[i].ResetToBeginning();
            positions[i].enabled = true;
        }
        effect1.transform.localScale = Vector3.one * 0.8f;
        effect1.transform.localPosition = new Vector3(0, 250, 0);
        effect1.transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// 火箭弹火箭拖尾
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="destroyTime"></param>
    public void PlayFireRocket(Transform parent, float destroyTime = 0)
    {
        // The spawned rocket must have a RocketFlayControl, whose setFlayMessage runs before
        // renaming. setParams then receives null, so the rocket is left unparented at whatever
        // pose the pool and that call give it.
        Transform effect1 = MyPoolManager.instance.Spawn("firerocket", "Default");
        effect1.GetComponent<RocketFlayControl>().setFlayMessage();
        effect1.name = "firerocket";
        setParams(effect1, null, destroyTime);
    }

    /// <summary>
    /// 火箭弹火箭头晕效果
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="destroyTime"></param>
    public void PlayFireSmoke(Transform parent, float destroyTime = 0)
    {
        // Placed on the parent's origin at scale 2.22, with no rotation.
        Transform effect1 = MyPoolManager.instance.Spawn("firesmoke", "Default");
        effect1.name = "firesmoke";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = new Vector3(2.22f, 2.22f, 2.22f);
        effect1.transform.localPosition = new Vector3(0f, 0f, 0f);
        effect1.transform.localEulerAngles = Vector3.zero;
    }

    /// <summary>
    /// 火箭弹车被击中
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="destroyTime"></param>
    public void PlayHurricanHitCar(Transform parent, float destroyTime = 0)
    {
        // Same placement as PlayFireSmoke, using the hit prefab instead.
        Transform effect1 = MyPoolManager.instance.Spawn("hurricanhitcar", "Default");
        effect1.name = "hurricanhitcar";
        setParams(effect1, parent, destroyTime);
        effect1.transform.localScale = new Vector3(2.22f, 2.22f, 2.22f);
        effect1.transform.localPosition = new Vector3(0f, 0f, 0f);
        effect1.transform.localEulerAngles = Vector3.zero;
    }
}
