using System;
using Tencent.GDT;
using UnityEngine;

/// <summary>
/// 广点通广告: each request runs its own ADMobGDT.
/// </summary>
public class ADControllerGDT : MonoBehaviour
{
    public static ADControllerGDT Instance;

    void Awake()
    {
        Instance = this;
        // FlowerAD.waitOnShowVideAD starts its coroutine on this object.
        FlowerAD.transform = transform;
    }

    public void InidSDK()
    {
        GDTSDK.Init();
    }

    public void loadAndShowOpenVoid(GameDataInfo info, Action<GameDataInfo> backFun, Action<GameDataInfo> eventBackFun)
    {
        // The start ad comes before any video, so the SDK is started for it here.
        InidSDK();
        new ADMobGDT(info).loadAndShowOpenVoid(backFun, eventBackFun);
    }

    public void LoadAndShowExpressFeedAd(GameDataInfo info, Action<GameDataInfo> backFun, Action<GameDataInfo> eventBackFun)
    {
        new ADMobGDT(info).LoadAndShowExpressFeedAd(backFun, eventBackFun);
    }

    public void loadAndShowVideoAd(GameDataInfo info, Action<GameDataInfo> backFun, Action<GameDataInfo> eventBackFun)
    {
        new ADMobGDT(info).loadAndShowVideoAd(backFun, eventBackFun);
    }

    public void loadAndShowFullVideoAd(GameDataInfo info, Action<GameDataInfo> backFun, Action<GameDataInfo> eventBackFun)
    {
        new ADMobGDT(info).loadAndShowFullVideoAd(backFun, eventBackFun);
    }
}
