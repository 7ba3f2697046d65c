/*
 * Holds cooperative-battle data from the moment it is stored until it is read back: a target
 * devil, a damage value and the array of supporting users. Each has a plain setter and getter that
 * keep the reference as given, and a further flag records a helper's death. Nothing is checked or
 * copied, and a second Set call replaces the earlier value.
 */
using UnityEngine;
using Peltevex.Scenes.Battle.Devil;

namespace Peltevex.Scenes.Battle
{
//============================================================================
// ClassName    : Coop
// Summary      : 協力プレイ時の情報
//============================================================================ 
public class Coop
{
	/// <summary>転送用に現在の情報をストア</summary>
	public void SetTarget(ModelDevil target) { target_ = target; }
	/// <summary>転送取得</summary>
	public ModelDevil GetTarget() { return target_; }

	/// <summary>転送用に現在の情報をストア</summary>
	public void SetDamage(long damage) { damage_ = damage; }
	/// <summary>転送取得</summary>
	public long GetDamage() { return damage_; }

	/// <summary>転送用に現在の情報をストア</summary>
	public void SetUsers(Peltevex.Http.Battle.SCGateKeeperSupport[] aUsers) { users = aUsers; }
	/// <summary>転送取得</summary>
	public Peltevex.Http.Battle.SCGateKeeperSupport[] GetUsers() { return users; }

	private Peltevex.Http.Battle.SCGateKeeperSupport[] users;

	/// <summary>協力者が死亡した</summary>
	public bool IsCoopDead { get; set; }

	private ModelDevil target_;
	private long damage_;
}
}
