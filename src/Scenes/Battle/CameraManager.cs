/*
 * Plays named, node-based battle camera animations and writes each frame's pose to a Unity
 * camera's local transform and field of view. Animations come from a binary blob (an Int32 count,
 * then that many records read by CameraAnimation.readBin) and are stored by name. Each tick
 * resolves every node's origin and target from an anchor (PC, enemy, their secondary transforms,
 * party or enemy center, or averages of these) into the battle root's local space. It then eases
 * between the current and next node, optionally widens the FOV to fit a target, and passes the
 * result through optional FOV, position and rotation hooks. Callers load animations, set targets,
 * assign Type, then call play() and update() each frame; CameraTypeName maps enum values to
 * animation names by array position.
 */
using System;
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Xml.Serialization;
using Peltevex.Game;

namespace Peltevex.Scenes.Battle
{
	/// <summary>カメラクラス
	/// </summary>
	public class CameraManager
	{
		#region getFovytearで画角を算出したい場合に使用.バトル用
		/// <summary> 指定のターゲットが画面内に入るFOVを返す </summary>
		public delegate float GetFovYFunc(Transform trns, CameraAnimation.FitTarget target, float aspect, float fovMaxLimit);

		/// <summary>
		/// Used only by calcFovy; when null, calcFovy uses 30 as the fitted FOV, raised to the
		/// node's fovyMin_ if that is larger.
		/// </summary>
		public GetFovYFunc getFovyFunc = null;
		#endregion

		#region バトルセンターを調整したい場合に使用
		/// <summary>
		/// Receives the center to fill by ref, plus the camera transform, or null when no camera is
		/// set; update() calls it every frame before playback advances.
		/// </summary>
		public delegate void SetTargetFunc(ref TransformParam targetTrns, Transform cameraTransform);

		/// <summary>
		/// When null, the matching center is reset to the zero position with zero Euler angles on
		/// each update(), so center-anchored nodes resolve around the origin.
		/// </summary>
		public SetTargetFunc setEnemyCenterFunc = null;
		public SetTargetFunc setPartyCenterFunc = null;
		#endregion

		/// <summary>カメラアニメーションの再生開始時に1回だけ呼び出される。</summary>
		public System.Action	OnChange = null;

		/// <summary>
		/// When true, finishing the last node wraps to node 0 instead of stopping.
		/// </summary>
		bool loop_ = false;
		/// <summary>
		/// Editor mode restarts playback whenever Type changes, and keeps retrying the lookup
		/// instead of stopping while the named animation is missing.
		/// </summary>
		bool isEditor_ = false;
		string	type_ = "";
		/// <summary>
		/// Milliseconds elapsed inside the current node; reset to 0 whenever playNode_ advances.
		/// </summary>
		int		timeInMSec_ = 0;
		int		playNode_ = 0;
		State	state_ = State.Stop;
		CameraAnimation currentAnimation_ = null;
		CameraCurveAnimation currentCurveAnimation_ = null;
		/// <summary>
		/// Copied from procPlayNode's argument so updateTime can advance the clock by the same
		/// step.
		/// </summary>
		float	deltaTime_ = 0.0f;
		/// <summary>
		/// Last pose written by setNode; stays null until the first setParam call and is re-applied
		/// by setParamsToCamera.
		/// </summary>
		CameraParam param_ = null;
		Mode mode_ = Mode.Node;

		/// <summary>
		/// Keyed by animation name, so two entries with the same name cannot coexist.
		/// </summary>
		Dictionary<string, CameraAnimation> animations_ = new Dictionary<string, CameraAnimation>(64);
		Peltevex.Game.DevilAttributes TargetPC_Attribute = null, TargetENEMY_Attribute = null;
		/// <summary>
		/// Filled in place each update() by setPartyCenterFunc through a ref, or zeroed when no
		/// delegate is set.
		/// </summary>
		TransformParam TargetPARTY_CENTER = new TransformParam();
		TransformParam TargetENEMY_CENTER = new TransformParam();

		#region プロパティ
		public CameraManager()
		{
			loop_ = false;
			isEditor_ = false;
		}

		public CameraManager(bool loop, bool isEditor)
		{
			loop_ = loop;
			isEditor_ = isEditor;
		}

		/// <summary>
		/// 操作対象のcamera
		/// </summary>
		public Camera camera { get; set; }

		/// <summary>
		/// 操作対象のsubcamera. FOVの変化だけ追従
		/// </summary>
		public Camera subcamera { get; set; }

		/// <summary>カメラアニメーションの種別</summary>
		public string Type
		{
			get
			{
				return type_;
			}
			set
			{
				// stop() runs before play() because play() only starts from State.Stop; this lets
				// a playing animation restart in editor mode.
				if (value != type_)
				{
					type_ = value;
					currentAnimation_ = find(type_);
					stop();
					if (isEditor_) play();
				}
			}
		}

		/// <summary>カメラアニメーションの種別</summary>
		public string TypeForce
		{
			set
			{
				// Same as the Type setter but with no equality check, so assigning the current
				// name again still re-resolves the animation and restarts it in editor mode.
				type_ = value;
					currentAnimation_ = find(type_);
					stop();
					if (isEditor_) play();
			}
		}

		/// <summary>カメラアニメーションのループ</summary>
		public bool Loop
		{
			get { return loop_; }
			set { loop_ = value; }
		}

		/// <summary>カメラエディタフラグ</summary>
		public bool IsEditor
		{
			get { return isEditor_; }
			set { isEditor_ = value; }
		}

		/// <summary>カメラアニメーションの実行時間[ms]</summary>
		public int TimeInMSec
		{
			get { return timeInMSec_; }
		}

		/// <summary>
		/// Arguments are the camera position in world space, a flag that is false before the
		/// position hook runs and true after it, and the current FOV; the return value is the new
		/// FOV.
		/// </summary>
		public Func<Vector3, bool, float, float> FovRecalcFunc { get; set; }
		/// <summary>
		/// Receives the camera's world position and its computed local rotation, and returns the
		/// rotation to apply; it runs after the look-at step.
		/// </summary>
		public Func<Vector3, Quaternion, Quaternion> RotRecalcFunc { get; set; }
		/// <summary>
		/// Receives the local origin, the local target and the FOV chosen so far, and returns the
		/// origin to use.
		/// </summary>
		public Func<Vector3, Vector3, float, Vector3> PosRecalcFunc { get; set; }
		#endregion

		#region Target
		/// <summary>
		/// Anchor transforms: the plain ones give position and rotation, the _VP ones give a second
		/// position, and the _GameObject ones supply the rotation applied to offsets for VP and
		/// average targets.
		/// </summary>
		Transform TargetPC { get; set; }
		Transform TargetENEMY { get; set; }
		Transform TargetPC_VP { get; set; }
		Transform TargetENEMY_VP { get; set; }
		Transform TargetPC_GameObject { get; set; }
		Transform TargetENEMY_GameObject { get; set; }
		#endregion

		/// <summary>
		/// FOV is only overwritten when positive, so passing 0 keeps the previous value (0 on a
		/// freshly created param).
		/// </summary>
		public void setParam(Vector3 localPosition, Quaternion localRotation, float fieldOfView)
		{
			if (param_ == null) {
				param_ = new CameraParam();
			}
			param_.localPosition = localPosition;
			param_.localRotation = localRotation;
			if (fieldOfView > 0) {
				param_.fieldOfView = fieldOfView;
			}
		}

		public void setTargetPC(Transform posTrans, Transform vpTrans, Transform gobTrans)
		{
			TargetPC = posTrans;
			TargetPC_VP = vpTrans;
			TargetPC_GameObject = gobTrans;
			// gobTrans must be non-null; the stored attribute is null when the object has no
			// DevilAttributes component.
			TargetPC_Attribute = gobTrans.gameObject.GetComponent<Peltevex.Game.DevilAttributes>();
		}

		public void setTargetEnemy(Transform posTrans, Transform vpTrans, Transform gobTrans)
		{
			TargetENEMY = posTrans;
			TargetENEMY_VP = vpTrans;
			TargetENEMY_GameObject = gobTrans;
			TargetENEMY_Attribute = gobTrans.gameObject.GetComponent<Peltevex.Game.DevilAttributes>();
		}

		public void setTargetEnemyCenter()
		{
			if (setEnemyCenterFunc != null)
			{
				if (camera != null) {setEnemyCenterFunc(ref TargetENEMY_CENTER, camera.transform);}
				else {setEnemyCenterFunc(ref TargetENEMY_CENTER, null);}
			}
			else
			{
				TargetENEMY_CENTER.position = Vector3.zero;
				TargetENEMY_CENTER.eulerAngles = Vector3.zero;
			}
		}

		public void setTargetPartyCenter()
		{
			if (setPartyCenterFunc != null)
			{
				if (camera != null) {setPartyCenterFunc(ref TargetPARTY_CENTER, camera.transform);}
				else {setPartyCenterFunc(ref TargetPARTY_CENTER, null);}
			}
			else
			{
				TargetPARTY_CENTER.position = Vector3.zero;
				TargetPARTY_CENTER.eulerAngles = Vector3.zero;
			}
		}

		public void clearPlayerTarget()
		{
			Transform emp = null;
			// The chained assignment nulls all three player transforms at once.
			TargetPC = TargetPC_VP = TargetPC_GameObject = emp;
			TargetPC_Attribute = null;
		}

		public void clearEnemyTarget()
		{
			Transform emp = null;
			TargetENEMY = TargetENEMY_VP = TargetENEMY_GameObject = emp;
			TargetENEMY_Attribute = null;
		}

		#region 標準の実装
		/// <summary> アニメーションデータをロード</summary>
		public void loadAnimations(byte[] bytes)
		{
			// Any exception ends loading silently. A count of zero or less returns before Clear,
			// so the old set stays; a failure or duplicate name midway leaves the entries added so
			// far.
			try
			{
				MemoryStream ms = new MemoryStream(bytes);
				BinaryReader br = new BinaryReader(ms);
				int sz = br.ReadInt32();
				if (sz <= 0)
					return;
				animations_.Clear();
				CameraAnimation anim = null;
				for (int i = 0; i < sz; ++i)
				{
					CameraAnimation.readBin(br, out anim);
					animations_.Add(anim.Name, anim);
				}
			}
			catch
			{
			}
		}

		public void loadAnimations()
		{
			// The resource is read as a TextAsset, and its raw bytes are passed on to the
			// byte-array overload.
			TextAsset bin = Resources.Load<TextAsset>("Animations/Battle/cameras");
			if (null != bin && null != bin.bytes)
			{
				loadAnimations(bin.bytes);
			}
		}

		/// <summary>カメラアニメーションのClip追加</summary>
		public CameraAnimation add(string type)
		{
			// Returning an existing entry avoids the exception Dictionary.Add would throw on a
			// duplicate name.
			CameraAnimation result = find(type);
			if (result != null) return result;
			result = new CameraAnimation();
			result.Name = type;
			animations_.Add(result.Name, result);
			return result;
		}

		/// <summary>カメラアニメーションのClip除名</summary>
		public void remove(string type)
		{
			CameraAnimation ca = find(type);
			if (ca == null) return;
			// currentAnimation_ keeps its reference even if the removed entry is the one playing.
			animations_.Remove(type);
		}

		/// <summary>カメラアニメーションの実行状態</summary>
		public State getState()
		{
			return state_;
		}

		/// <summary>カメラアニメーションの再生</summary>
		public void play()
		{
			// Only starts from Stop. OnChange fires once and is then cleared, so it must be set
			// again before every play() that should notify.
			if (state_ == State.Stop)
			{
				if (null != OnChange)
				{
					OnChange();
					OnChange = null;
				}
				state_ = State.Play;
				currentAnimation_ = find(type_);
				if (currentAnimation_ == null)
				{
					//カーブ型をさらに調べる
					currentCurveAnimation_ = findCurveAnim(type_);
					if (currentCurveAnimation_ != null)
					{
						mode_ = Mode.Curve;
					}
					else
					{
						mode_ = Mode.Node;
					}
				}
				else
				{
					mode_ = Mode.Node;
				}
				// Resets to node 0 and applies the first frame at once; update() advances the
				// clock by Time.deltaTime, so playback time already moves on this call.
				reset();
				update();
			}
		}

		/// <summary>カメラアニメーションのリセット</summary>
		public void reset()
		{
			timeInMSec_ = 0;
			playNode_ = 0;
		}

		/// <summary>カメラアニメーションの停止</summary>
		public void stop()
		{
			// Node index and elapsed time are kept; play() resets them.
			if (state_ == State.Play)
			{
				state_ = State.Stop;
			}
		}

		/// <summary>カメラアニメーションの即時終了.</summary>
		public void skip()
		{
			// Only the node index moves; time spent inside the node is kept, so the last node's
			// duration still applies.
			playNode_ = currentAnimation_.Length - 1; //末尾ノードまでスキップする
		}

		/// <summary>
		/// Refreshes both battle centers before advancing with Time.deltaTime; the deltaTime
		/// overload below skips that refresh.
		/// </summary>
		public void update() //LateUpdate名だと期待しているため
		{
			setTargetPartyCenter();
			setTargetEnemyCenter();
			switch (state_)
			{
				case State.Stop:
					break;
				case State.Play:
					procPlay(Time.deltaTime);
					break;
			}
		}

		public void setParamsToCamera()
		{
			// パラメータ未設定
			if (param_ == null) return;
			// Requires camera to be set whenever param_ exists.
			camera.transform.localPosition = param_.localPosition;
			camera.transform.localRotation = param_.localRotation;
			camera.fieldOfView = param_.fieldOfView;
		}

		/// <summary> パラメータの削除</summary>
		public void RemoveParam()
		{
			param_ = null;
		}

		/// <summary>カメラアニメーションの更新</summary>
		public void update(float deltaTime)
		{
			// Unlike update(), party and enemy centers keep the values from the last refresh.
			switch (state_)
			{
				case State.Stop:
					break;
				case State.Play:
					procPlay(deltaTime);
					break;
			}
		}
		#endregion

		CameraAnimation find(string type)
		{
			CameraAnimation result = null;
			// TryGetValue throws on a null key, so type_ must not be null here.
			if (animations_.TryGetValue(type, out result))
			{
				return result;
			}
			return null;
		}

		//カーブ型を探す
		CameraCurveAnimation findCurveAnim(string type)
		{
			return null;
		}

		void procPlay(float deltaTime)
		{
			// Only Node mode advances; in Curve mode a tick does nothing.
			switch (mode_)
			{
				case Mode.Node:
					procPlayNode(deltaTime);
					break;
			}
		}

		/// <summary>
		/// Computes the pose setNode would give the last node of the named animation without
		/// writing to the camera, though it may assign Camera.main to camera. The dictionary
		/// indexer throws when the name is missing, and the fit-target FOV step is not applied.
		/// </summary>
		public void getLastCameraParam(string type, out Vector3 position, out Quaternion rot, out Quaternion nodeRot, out float fovy, out Vector3 target)
		{
			CameraAnimation anim = animations_[type];
			CameraAnimation.Node last = anim.getLastNode();

			// 現在のカメラ座標系でのカメラの移動目標を求める
			target = getTarget(last.target_, last.targetOffset_);

			// 現在のカメラ座標系でのカメラの位置を求める
			Vector3 origin = getTarget(last.origin_, last.originOffset_);
			Quaternion rotation = getRotation(last.target_, last.rotation_);
			position = origin;
			rot = rotation;
			nodeRot = rotation;
			fovy = last.fovy_;

			if (camera == null)
				camera = Camera.main;

			// Without a parent, every output keeps the raw node values, and no look-at is applied
			// to the rotations.
			Transform cameraParent = camera.transform.parent;
			if (cameraParent == null)
			{
				return;
			}

			//計算前に親ノードとワールド補正を作用させる
			if (camera != null)
			{
				#region 最終的にorigin(位置)を求める
				// Mirrors setNode: FOV is taken from the raw position, the position is then
				// recomputed with that FOV, and the FOV is taken again from the final position.
				if (FovRecalcFunc != null)
				{
					Vector3 posByCam = cameraParent.TransformPoint(origin);
					fovy = FovRecalcFunc(posByCam, false, fovy);
				}
				if (PosRecalcFunc != null)
				{
					origin = PosRecalcFunc(origin, target, fovy);
				}
				if (FovRecalcFunc != null)
				{
					Vector3 posByCam = cameraParent.TransformPoint(origin);
					fovy = FovRecalcFunc(posByCam, true, fovy);
				}
				#endregion
			}
			#region 回転を求める
			{
				Vector3 target_rel = target - origin;
				// LookRotation has no defined result for a zero vector; 1e-6 squared magnitude
				// means origin and target are less than 0.001 apart. MAP nodes always use their
				// stored rotation.
				if (last.target_ == (int)CameraAnimation.TargetType.MAP || target_rel.sqrMagnitude < 0.000001f)
				{
					target_rel = Vector3.forward;
					rot = rotation;
				}
				else
				{
					// The node rotation multiplies on the right, so it acts as an offset in the
					// look-at frame.
					rot = Quaternion.LookRotation(target_rel, Vector3.up) * rotation;
				}
			}
			position = origin;
			nodeRot = rot;
			#endregion

			if (camera == null)
			{
				return;
			}
			//回転変換
			if (RotRecalcFunc != null)
			{
				Vector3 posByCam = cameraParent.TransformPoint(origin);
				// After this, nodeRot and rot both hold the hooked rotation.
				rot = RotRecalcFunc(posByCam, rot);
			}
			position = origin;
			nodeRot = rot;
		}

		/// <summary> ノードベースカメラの更新処理</summary>
		void procPlayNode(float deltaTime)
		{
			if (currentAnimation_ == null)
			{
				if (isEditor_)
				{
					//エディタなら途中でcurrent_animationが変更される可能性あり
					currentAnimation_ = find(type_);
				}
				else
				{
					state_ = State.Stop;
				}
				return;
			}

			// Wraps or stops when the index has run past the end; nodes are read only after this
			// check.
			if (!checkLastNode())
			{
				return;
			}

			deltaTime_ = deltaTime;
			CameraAnimation.Node node = currentAnimation_.getNodes()[playNode_];
			// Interpolation needs a nonzero move flag, a positive duration and a following node;
			// otherwise the node's pose is held.
			if (0 != node.move_ && 0 < node.timeInMsec_)
			{
				//補間演算
				int nextNodeIndex = playNode_ + 1;
				if (nextNodeIndex < currentAnimation_.Length)
				{
					CameraAnimation.Node next = currentAnimation_.getNodes()[nextNodeIndex];

					// Both nodes' anchors are re-evaluated every frame, so moving targets are
					// followed during the blend.
					Vector3 before_target = getTarget(node.target_, node.targetOffset_);
					Vector3 before_origin = getTarget(node.origin_, node.originOffset_);
					Quaternion before_rotation = getRotation(node.target_, node.rotation_);

					Vector3 after_target = getTarget(next.target_, next.targetOffset_);
					Vector3 after_origin = getTarget(next.origin_, next.originOffset_);
					Quaternion after_rotation = getRotation(next.target_, next.rotation_);

					// Example with 250 ms elapsed in a 1000 ms node: t=0.25. EASEIN gives
					// 0.015625. EASEOUT computes -0.75³+1=0.578125. EASEINOUT doubles it to 0.5,
					// which is below 1, giving 0.5*0.125=0.0625. Each curve maps 0..1 onto 0..1,
					// so the unclamped lerps below stay between the two nodes.
					float t = Mathf.Clamp01((float)timeInMSec_ / (float)node.timeInMsec_);
					switch ((CameraAnimation.LerpType)node.lerp_)
					{
						case CameraAnimation.LerpType.EASEIN:
							//2乗や3乗などは速度を漸増
							t = t * t * t;
							break;
						case CameraAnimation.LerpType.EASEOUT:
							//2乗や3乗などは速度を漸減
							t = t - 1;
							t = (t * t * t + 1);
							break;
						case CameraAnimation.LerpType.EASEINOUT:
							//2乗や3乗などは速度を漸増漸減
							t *= 2;
							if (t < 1)
							{
								t = 0.5f * t * t * t;
							}
							else
							{
								t -= 2;
								t = 0.5f * (t * t * t + 2);
							}
							break;
					}

					Vector3 target = Vector3.LerpUnclamped(before_target, after_target, t);
					Vector3 origin = Vector3.LerpUnclamped(before_origin, after_origin, t);
					Quaternion rotation = Quaternion.SlerpUnclamped(before_rotation, after_rotation, t);

					float fovy1 = node.fovy_;
					float fovy2 = next.fovy_;
					// Each end's FOV is its base plus the fitted value, capped by that node's
					// fovyMax_. For example, base 5, fitted 40 and max 35 give 35. calcFovy moves
					// the camera as a side effect, and the setNode call below overwrites that.
					if (node.fitTarget_ != (byte)CameraAnimation.FitTarget.NONE)
					{
						fovy1 += calcFovy(node);
						fovy1 = Mathf.Min(fovy1, node.fovyMax_);
					}
					if (next.fitTarget_ != (byte)CameraAnimation.FitTarget.NONE)
					{
						fovy2 += calcFovy(next);
						fovy2 = Mathf.Min(fovy2, next.fovyMax_);
					}
					// Mathf.Lerp clamps t, unlike the unclamped position and rotation lerps above.
					float fovy = Mathf.Lerp(fovy1, fovy2, t);

					setNode(node.target_, origin, target, rotation, fovy, node.effect_);
					// May advance playNode_ or stop playback once the node's duration has passed.
					updateTime(node.timeInMsec_);
					return;
				}
			}

			{
				// Hold branch: the single node's pose, with fit FOV when requested.
				Vector3 target = getTarget(node.target_, node.targetOffset_);
				Vector3 origin = getTarget(node.origin_, node.originOffset_);

				Quaternion rotation = getRotation(node.target_, node.rotation_);
				float fovy = node.fovy_;

				/* 専用パラメータの指定があるなら計算して最大値付近に収める*/
				if (node.fitTarget_ != (byte)CameraAnimation.FitTarget.NONE)
				{
					fovy += calcFovy(node);
					fovy = Mathf.Min(fovy, node.fovyMax_);
				}

				setNode(node.target_, origin, target, rotation, fovy, node.effect_);
				updateTime(node.timeInMsec_);
			}
		}

		/// <summary>現在の設定で見た場合に対象が収まる画角をセットする</summary>
		float calcFovy(CameraAnimation.Node node)
		{
			// Places the camera at the node's pose with its base FOV so getFovyFunc measures from
			// that viewpoint. Callers add the returned value to fovy_ and cap the sum at fovyMax_.
			Vector3 target = getTarget(node.target_, node.targetOffset_);
			Vector3 origin = getTarget(node.origin_, node.originOffset_);

			Quaternion rotation = getRotation(node.target_, node.rotation_);
			setNode(node.target_, origin, target, rotation, node.fovy_, node.effect_);
			// Re-applies the stored param_, which puts the last recorded pose back on the camera
			// even when setNode returned before writing the position.
			setParamsToCamera();

			if (getFovyFunc != null)
				return Mathf.Max(node.fovyMin_, getFovyFunc(camera.transform, (CameraAnimation.FitTarget)node.fitTarget_, camera.aspect, node.fovyMax_));
			else
				return Mathf.Max(node.fovyMin_, 30);
		}

		/// <summary>
		/// カメラの設定
		/// </summary>
		/// <param name="targetType">ターゲットタイプ</param>
		/// <param name="origin">カメラ座標</param>
		/// <param name="target">カメラターゲットオフセット座標</param>
		/// <param name="rotation">回転</param>
		/// <param name="fovy">視野角</param>
		/// <param name="effect">画面エフェクトパラメータ</param>
		void setNode(short targetType, Vector3 origin, Vector3 target, Quaternion rotation, float fovy, byte effect)
		{
			// Camera.main is adopted lazily. Positions are local to the camera's parent, so
			// without a parent nothing is written.
			if (camera == null)
			{
				camera = Camera.main;
				if (camera == null)
				{
					return;
				}
			}

			Transform cameraParent = camera.transform.parent;
			if (cameraParent == null)
			{
				return;
			}

			//計算前に親ノードとワールド補正を作用させる
			#region 最終的にorigin(位置)を求める
			if (FovRecalcFunc != null)
			{
				Vector3 posByCam = cameraParent.TransformPoint(origin);
				fovy = FovRecalcFunc(posByCam, false, fovy);
			}

			if (PosRecalcFunc != null)
			{
				origin = PosRecalcFunc(origin, target, fovy);
			}

			if (FovRecalcFunc != null)
			{
				Vector3 posByCam = cameraParent.TransformPoint(origin);
				fovy = FovRecalcFunc(posByCam, true, fovy);
			}
			#endregion

			#region 最終的にrotationを求める
			Vector3 target_rel = target - origin;
			Quaternion rot;
			if (targetType == (int)CameraAnimation.TargetType.MAP || target_rel.sqrMagnitude < 0.000001f)
			{
				target_rel = Vector3.forward;
				rot = rotation;
			}
			else
			{
				rot = Quaternion.LookRotation(target_rel, Vector3.up) * rotation;
			}
			#endregion

			//カメラにセットするパラメータをFOV調整後のものにそろえる
			camera.fieldOfView = fovy;
			if (null != subcamera)
			{
				subcamera.fieldOfView = fovy;
			}

			//カメラ座標がNaNなら位置と回転を設定しない
			if (float.IsNaN(origin.x) || float.IsNaN(origin.y) || float.IsNaN(origin.z))
			{
				return;
			}

			camera.transform.localPosition = origin;

			//回転変換
			if (RotRecalcFunc != null)
			{
				Vector3 posByCam = cameraParent.TransformPoint(origin);
				rot = RotRecalcFunc(posByCam, rot);
			}

			camera.transform.localRotation = rot;

			//カメラ位置をあらわす変数Param.Positionに取得した座標を設定する
			setParam(camera.transform.localPosition, camera.transform.localRotation, camera.fieldOfView);
		}

		public Quaternion getRotation(short targetType, Vector3 rotation)
		{
			// targetType is not used; the rotation is Euler angles in degrees.
			return Quaternion.Euler(rotation);
		}

		void updateTime(int duration)
		{
			// Adds rounded milliseconds; for example, a 0.0166 s step adds 17.
			timeInMSec_ += Mathf.RoundToInt(deltaTime_ * 1000);
			// A duration of zero or less advances one node per tick.
			if (duration <= 0)
			{
				timeInMSec_ = 0;
				playNode_++;
				if (currentAnimation_.Length <= playNode_)
				{
					// Without looping, the index steps back to the last node and playback stops,
					// leaving that node's pose on the camera.
					if (loop_ || currentAnimation_.Length <= 0)
					{
						playNode_ = 0;
					}
					else
					{
						playNode_--;
						state_ = State.Stop;
					}
				}
			}
			else if (duration < timeInMSec_)
			{
				timeInMSec_ = 0;
				playNode_++;
				if (currentAnimation_.Length <= playNode_)
				{
					if (loop_)
					{
						playNode_ = 0;
					}
					else
					{
						if (0 < currentAnimation_.Length)
						{
							playNode_--;

							//最後のカメラ指定を画角LIMIT付で採用してしまう
							//極端に現在の視野角から外れたLIMIT値を指定したカメラから戻ったときに
							//視野角が直前の値のまま戻ってきてしまってよろしくないため対策
							CameraAnimation.Node node = currentAnimation_.getNodes()[playNode_];
							Vector3 target = getTarget(node.target_, node.targetOffset_);
							Vector3 origin = getTarget(node.origin_, node.originOffset_);

							Quaternion rotation = getRotation(node.target_, node.rotation_);
							float fovy = node.fovy_;

							/* 専用パラメータの指定があるなら計算して最大値付近に収める*/
							if (node.fitTarget_ != (byte)CameraAnimation.FitTarget.NONE)
							{
								fovy += calcFovy(node);
								fovy = Mathf.Min(fovy, node.fovyMax_);
							}

							// Written after the index steps back, so the final frame shows the
							// last node with its fitted, capped FOV.
							setNode(node.target_, origin, target, rotation, fovy, node.effect_);
						}
						state_ = State.Stop;
					}
				}
			}
		}

		//******************************** getTarget ********************************

		/// <summary> プレイヤターゲット取得 </summary>
		public void getTargetPlayer(
			out Transform trn,
			out Peltevex.Game.DevilAttributes att
		)
		{
			trn = TargetPC;
			att = TargetPC_Attribute;
		}

		/// <summary> エネミーターゲット取得 </summary>
		public void getTargetEnemy(
			out Transform trn,
			out Peltevex.Game.DevilAttributes att
		)
		{
			trn = TargetENEMY;
			att = TargetENEMY_Attribute;
		}

		/// <summary> ターゲット取得.</summary>
		public Vector3 getTarget(short type, Vector3 position)
		{
			// Converts a node offset into the battle root's local space. With an anchor, the
			// offset is rotated into the anchor's frame and added to its world position. MAP, NONE
			// and a missing single anchor return the offset unchanged, with no root transform
			// applied.
			CameraAnimation.TargetType typeEnum = (CameraAnimation.TargetType)type;
			//ターゲットの現在位置などカメラ配置位置相対座標にして返す
			Vector3 lhs = Vector3.zero;
			switch (typeEnum)
			{
				case CameraAnimation.TargetType.MAP:
					//このままbattleカメラからみた相対になる
					return position;
				case CameraAnimation.TargetType.ENEMY:
					if (null == TargetENEMY)
						return position;
					lhs = TargetENEMY.position + TargetENEMY.rotation * position;
					break;
				case CameraAnimation.TargetType.PARTY_CENTER:
					if (TargetPARTY_CENTER == null)
						return position;
					lhs = TargetPARTY_CENTER.position + TargetPARTY_CENTER.rotation * position;
					break;
				case CameraAnimation.TargetType.ENEMY_CENTER:
					if (TargetENEMY_CENTER == null)
						return position;
					lhs = TargetENEMY_CENTER.position + TargetENEMY_CENTER.rotation * position;
					break;
				case CameraAnimation.TargetType.PC:
					if (null == TargetPC)
						return position;
					lhs = TargetPC.position + TargetPC.rotation * position;
					break;
				case CameraAnimation.TargetType.ENEMY_VP:
					if (null == TargetENEMY_VP)
						return position;
					// VP anchors take their position from the VP transform but their rotation from
					// the game object transform, and the offset is left unrotated when that object
					// is missing.
					Vector3 enemyPosRel1 = ((null == TargetENEMY_GameObject) ? position : TargetENEMY_GameObject.rotation * position);
					lhs = TargetENEMY_VP.position + enemyPosRel1;
					break;
				case CameraAnimation.TargetType.PC_VP:
					if (null == TargetPC_VP)
						return position;
					Vector3 pcPosRel1 = ((null == TargetPC_GameObject) ? position : TargetPC_GameObject.rotation * position);
					lhs = TargetPC_VP.position + pcPosRel1;
					break;
				case CameraAnimation.TargetType.AVERAGE_PC_ENEMY:
					{
						Vector3 enemyPos1 = ((null == TargetENEMY) ? Vector3.zero : TargetENEMY.position);
						Vector3 pcPos1 = ((null == TargetPC) ? Vector3.zero : TargetPC.position);
						Vector3 pcPosRel2 = ((null == TargetPC_GameObject) ? position : TargetPC_GameObject.rotation * position);
						// A missing anchor counts as the zero vector in the average. Example: PC
						// at (2,0,0), enemy at (0,0,4), offset (0,1,0) and no game object give
						// (1,1,2) before the root transform.
						lhs = (enemyPos1 + pcPos1) * 0.5f + pcPosRel2;
					}
					break;
				case CameraAnimation.TargetType.AVERAGE_PC_VP_ENEMY_VP:
					{
						Vector3 enemyPos2 = ((null == TargetENEMY_VP) ? Vector3.zero : TargetENEMY_VP.position);
						Vector3 pcPos2 = ((null == TargetPC_VP) ? Vector3.zero : TargetPC_VP.position);
						Vector3 pcPosRel3 = ((null == TargetPC_GameObject) ? position : TargetPC_GameObject.rotation * position);
						lhs = (enemyPos2 + pcPos2) * 0.5f + pcPosRel3;
					}
					break;
				case CameraAnimation.TargetType.AVERAGE_PC_PC_VP:
					{
						Vector3 pcPos = ((null == TargetPC) ? Vector3.zero : TargetPC.position);
						Vector3 pcPos_vp = ((null == TargetPC_VP) ? Vector3.zero : TargetPC_VP.position);
						Vector3 pcPosRel = ((null == TargetPC_GameObject) ? position : TargetPC_GameObject.rotation * position);
						lhs = (pcPos + pcPos_vp) * 0.5f + pcPosRel;
					}
					break;
				case CameraAnimation.TargetType.AVERAGE_ENEMY_ENEMY_VP:
					{
						Vector3 enemyPos = ((null == TargetENEMY) ? Vector3.zero : TargetENEMY.position);
						Vector3 enemyPos_vp = ((null == TargetENEMY_VP) ? Vector3.zero : TargetENEMY_VP.position);
						Vector3 enemyPosRel = ((null == TargetENEMY_GameObject) ? position : TargetENEMY_GameObject.rotation * position);
						lhs = (enemyPos + enemyPos_vp) * 0.5f + enemyPosRel;
					}
					break;

				case CameraAnimation.TargetType.NONE:
					return position;
			}

			// Without a locator or root, lhs stays in world space. An enum value with no case
			// leaves lhs at zero, which becomes the root-local position of the world origin.
			var locator = BattleLocator.GetInstance();
			if (locator != null)
			{
				var root = locator.GetRoot();
				if (root != null)
				{
					// The inverse of localToWorldMatrix maps world points into the root's local
					// space.
					Matrix4x4 matrix = root.localToWorldMatrix.inverse;
					lhs = matrix.MultiplyPoint3x4(lhs);
				}
			}

			return lhs;
		}

		/// <summary> 最終ノードを処理する。</summary>
		bool checkLastNode()
		{
			// With looping and no nodes this returns false but leaves state_ at Play, so each
			// later tick checks again.
			if (currentAnimation_.Length <= playNode_)
			{
				if (loop_)
				{
					playNode_ = 0;
					if (currentAnimation_.Length <= playNode_)
					{
						//ノードがひとつもない。
						return false;
					}
				}
				else
				{
					state_ = State.Stop;
					return false;
				}
			}
			return true;
		}

		#region 画角
		/// <summary>
		/// Snapshot of the camera's local pose and FOV as last applied.
		/// </summary>
		public class CameraParam
		{
			public Vector3			localPosition;
			public Quaternion	localRotation;
			public float		fieldOfView;
		}
		#endregion

		#region センターパラメータ
		public class TransformParam
		{
			public Vector3 position;
			public Vector3 eulerAngles;

			/// <summary>
			/// Rebuilt from the Euler angles on each access, so edits to eulerAngles take effect at
			/// once.
			/// </summary>
			public Quaternion rotation { get { return Quaternion.Euler(eulerAngles); } }
		}
		#endregion

		public enum State
		{
			Stop,	/// 停止
			Play,	/// 再生
		}

		public enum Mode
		{
			Node,
			Curve
		}
	}

	/// <summary>
	/// カメラ用文字列の対応集
	/// </summary>
	public class CameraTypeName
	{
		/// <summary> typeに対応する文字列を返す </summary>
		public static string get(CameraType type)
		{
			// The enum's integer value indexes names_, so the enum order must match the array
			// order; a value outside the array throws.
			return names_[(int)type];
		}

		/// <summary> 文字列に対応するtypeを返す。見つからなければ-1 </summary>
		public static int find(string type)
		{
			// Linear, case-sensitive search; a name not in the list returns -1.
			for (int i = 0; i < names_.Length; i++)
			{
				if (type == names_[i])
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Entry i is the animation name for CameraType value i.
		/// </summary>
		private static readonly string[] names_ =
	{
		"CAM_WAIT_PC1",
		"CAM_WAIT_PC2",
		"CAM_WAIT_PC3",
		"CAM_WAIT_PC4",
		"CAM_WAIT_PC5",
		"CAM_WAITBOSS_PC1",
		"CAM_WAITBOSS_PC2",
		"CAM_WAITBOSS_PC3",
		"CAM_WAITBOSS_PC4",
		"CAM_WAITBOSS_PC5",
		"CAM_ATTACK_PC",
		"CAM_ATTACK_EN",
		"CAM_ATTACKBOSS_EN",
		"CAM_CAST_PC",
		"CAM_CAST_EN",
		"CAM_CASTBOSS_EN",
		"CAM_HIT_MAGIC_EN_SINGLE_S",
		"CAM_HIT_MAGIC_EN_SINGLE_M",
		"CAM_HIT_MAGIC_EN_SINGLE_L",
		"CAM_HIT_MAGIC_ENBOSS_SINGLE_S",
		"CAM_HIT_MAGIC_ENBOSS_SINGLE_M",
		"CAM_HIT_MAGIC_ENBOSS_SINGLE_L",
		"CAM_HIT_MAGIC_EN_ALL",
		"CAM_HIT_MAGIC_ENBOSS_ALL",
		"CAM_HIT_MAGIC_PC_SINGLE_S",
		"CAM_HIT_MAGIC_PC_SINGLE_M",
		"CAM_HIT_MAGIC_PC_SINGLE_L",
		"CAM_HIT_MAGIC_PC_ALL",
		"CAM_HIT_MELEE_EN_SINGLE",
		"CAM_HIT_MELEE_ENBOSS_SINGLE",
		"CAM_HIT_MELEE_EN_ALL",
		"CAM_HIT_MELEE_ENBOSS_ALL",
		"CAM_HIT_BREATH_EN",
		"CAM_HIT_BREATH_ENBOSS",
		"CAM_HIT_BREATH_PC",
		"CAM_ENCOUNT_NORMAL",
		"CAM_ENCOUNT_BOSS",
		"CAM_ENCOUNT_BOSS_S",
		"CAM_ENCOUNT_BOSS_M",
		"CAM_ENCOUNT_BOSS_L",
		"CAM_TALK",
		"CAM_ENCOUNT_NEXTWAVE",
		"CAM_WAIT_S_PC1",
		"CAM_WAIT_S_PC2",
		"CAM_WAIT_S_PC3",
		"CAM_WAIT_S_PC4",
		"CAM_WAIT_S_PC5",
		"CAM_WAIT_L_PC1",
		"CAM_WAIT_L_PC2",
		"CAM_WAIT_L_PC3",
		"CAM_WAIT_L_PC4",
		"CAM_WAIT_L_PC5",
		"CAM_WAITBOSS_S_PC1",
		"CAM_WAITBOSS_S_PC2",
		"CAM_WAITBOSS_S_PC3",
		"CAM_WAITBOSS_S_PC4",
		"CAM_WAITBOSS_S_PC5",
		"CAM_WAITBOSS_L_PC1",
		"CAM_WAITBOSS_L_PC2",
		"CAM_WAITBOSS_L_PC3",
		"CAM_WAITBOSS_L_PC4",
		"CAM_WAITBOSS_L_PC5",
		"CAM_START_BATTLE",
		"DUMMY_CAM_WIN",
		"CAM_CHARACHANGE",
		"CAM_DEADBOSS",
		"CAM_ATTACKBOSS_PC",
		"CAM_DRAMA_BOSS1",
		"CAM_DRAMA_BOSS2",
		"CAM_SECRET_EN_SPAWN",
		"CAM_ATTACK_PC2",
		"CAM_ATTACK_PC3",
		"CAM_HIT_MAGIC_EN_ALL2",
		"CAM_HIT_MAGIC_EN_ALL3",
		"CAM_CAST_PC2",
		"CAM_CAST_PC3",
		"CAM_HIT_MAGIC_EN_SINGLE_S2",
		"CAM_HIT_MAGIC_EN_SINGLE_M2",
		"CAM_HIT_MAGIC_EN_SINGLE_L2",
		"CAM_HIT_MAGIC_EN_SINGLE_S3",
		"CAM_HIT_MAGIC_EN_SINGLE_M3",
		"CAM_HIT_MAGIC_EN_SINGLE_L3",
		"CAM_HIT_MAGIC_PC_SINGLE_S2",
		"CAM_HIT_MAGIC_PC_SINGLE_M2",
		"CAM_HIT_MAGIC_PC_SINGLE_L2",
		"CAM_HIT_MAGIC_PC_SINGLE_S3",
		"CAM_HIT_MAGIC_PC_SINGLE_M3",
		"CAM_HIT_MAGIC_PC_SINGLE_L3",
		"CAM_CAST_EN2",
		"CAM_CAST_EN3",
		"CAM_ATTACK_EN2",
		"CAM_ATTACK_EN3",
		"CAM_HIT_MAGIC_PC_ALL2",
		"CAM_HIT_MAGIC_PC_ALL3",
		"CAM_TALK_S",
		"CAM_TALK_L",
		"CAM_WAIT_SMALL_BOSS",
		"CAM_WAIT_MIDDLE_BOSS",
		"CAM_WAIT_LARGE_BOSS",
		"GK_Side_S",
		"GK_Side_M",
		"GK_Side_L",
		"CAM_PARTY_WAIT_NOMAL_S1",
		"CAM_PARTY_WAIT_NOMAL_S2",
		"CAM_PARTY_WAIT_NOMAL_S3",
		"CAM_PARTY_WAIT_NOMAL_S4",
		"CAM_PARTY_WAIT_NOMAL_S5",
		"CAM_PARTY_WAIT_NOMAL_M1",
		"CAM_PARTY_WAIT_NOMAL_M2",
		"CAM_PARTY_WAIT_NOMAL_M3",
		"CAM_PARTY_WAIT_NOMAL_M4",
		"CAM_PARTY_WAIT_NOMAL_M5",
		"CAM_PARTY_WAIT_NOMAL_L1",
		"CAM_PARTY_WAIT_NOMAL_L2",
		"CAM_PARTY_WAIT_NOMAL_L3",
		"CAM_PARTY_WAIT_NOMAL_L4",
		"CAM_PARTY_WAIT_NOMAL_L5",
		"CAM_PARTY_WAIT_BOSS_S1",
		"CAM_PARTY_WAIT_BOSS_S2",
		"CAM_PARTY_WAIT_BOSS_S3",
		"CAM_PARTY_WAIT_BOSS_S4",
		"CAM_PARTY_WAIT_BOSS_S5",
		"CAM_PARTY_WAIT_BOSS_M1",
		"CAM_PARTY_WAIT_BOSS_M2",
		"CAM_PARTY_WAIT_BOSS_M3",
		"CAM_PARTY_WAIT_BOSS_M4",
		"CAM_PARTY_WAIT_BOSS_M5",
		"CAM_PARTY_WAIT_BOSS_L1",
		"CAM_PARTY_WAIT_BOSS_L2",
		"CAM_PARTY_WAIT_BOSS_L3",
		"CAM_PARTY_WAIT_BOSS_L4",
		"CAM_PARTY_WAIT_BOSS_L5"
	};
	}
}
