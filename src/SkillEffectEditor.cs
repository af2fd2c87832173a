/*
 * A test component that plays a skill effect from a loaded dragon onto this object.
 * CreateEnviorment must run first, because it loads the dragon view under this transform, and the
 * play methods use that view as the effect's source. Each play builds SkillEffectData from the
 * inspector fields and starts a new player, aiming either at this object as the IVfxTarget or at
 * its world position. StopSkillEffect needs a player from an earlier play.
 */
using System;
using UnityEngine;

public class SkillEffectEditor :  MonoBehaviour, IVfxTarget
{
	public string sourceVfxPath;
	public string targetVfxPath;
	private DragonView _source;
	private SkillEffectPlayer _player;
	public string dragonAssetPath = "Prefab/Dragon/dragon/demo_dragon";
	
	public string animtionName = "attack_common";
	public int souurceEventId = 1;
	public int targetEventId = 2;
	public float effectTime = -1f;
	
	void OnEnable()
	{

	}
	
	void OnDisable()
	{

	}
	
	public void CreateEnviorment()
	{
		DragonViewData sourceData = new DragonViewData();
		sourceData.mainAsset = dragonAssetPath;
		sourceData.color = Color.white;

		_source = new DragonView();
		_source.Mount(transform);
		_source.Load(sourceData, true);
	}
	
	public void PlaySkillEffect()
	{
		SkillEffectData data = new SkillEffectData();
		data.animation = animtionName;
		data.sourceVfx = sourceVfxPath;
		data.sourceEventId = souurceEventId;
		data.targetVfx = targetVfxPath;
		data.targetEventId = targetEventId;
		data.time = effectTime;
		data.faceTarget = true;
		// The previous player is unhooked and stopped before it is replaced, so overlapping
		// effects do not pile up or log.
		if (_player != null)
		{
			StopSkillEffect();
		}
		_player = new SkillEffectPlayer();
		_player.SetData(data);
		_player.Play(_source, this);//_source是主体view，this是目标view
		
		_player.OnEvent += OnSkillEffectEvent;
	}
	
	public void PlaySkillEffectWithVector3()
	{
		SkillEffectData data = new SkillEffectData();
		data.animation = animtionName;
		data.sourceVfx = sourceVfxPath;
		data.sourceEventId = souurceEventId;
		data.targetVfx = targetVfxPath;
		data.targetEventId = targetEventId;
		data.time = effectTime;
		data.faceTarget = true;
		if (_player != null)
		{
			StopSkillEffect();
		}
		_player = new SkillEffectPlayer();
		_player.SetData(data);
		_player.Play(_source, transform.position);
		
		_player.OnEvent += OnSkillEffectEvent;
	}
	
	public void StopSkillEffect()
	{
		_player.OnEvent -= OnSkillEffectEvent;
		_player.Stop(true);
	}
	
	private void OnSkillEffectEvent(SkillEffectEvent.Type type, object param)
	{
		// Only the end event is handled; every other event type is ignored.
		if (type == SkillEffectEvent.Type.OnEnd)
		{
			Debug.Log("=====Skill Effect End=======");
		}
	}

	/// <summary>
	/// Every key returns this object's transform, so target effects attach at its origin.
	/// </summary>
	public Transform GetDummyPoint(string key)
	{
		return transform;
	}

	/// <summary>
	/// Explicit interface implementation that hands the effect player this component's transform.
	/// </summary>
	Transform IVfxTarget.transform
	{
		get { return transform; }
	}
}
