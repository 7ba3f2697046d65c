namespace Peltevex.Scenes.Battle
{
	/// <summary>
	/// Members take implicit numbers from 0 in written order. Unity stores enum fields by integer,
	/// so inserting or removing a member renumbers everything after it and changes what saved
	/// values point to. New cameras keep earlier numbers only when added after CAM_TALK_L, which is
	/// 95.
	/// </summary>
	public enum CameraType
	{
  		/// <summary>
  		/// Each group of five runs from the left end of the party to the right. CAM_WAIT_PC1 to PC5
  		/// are 0 to 4 and the boss set is 5 to 9, so a slot index added to a group's first value
  		/// gives its camera; slot 2 plus CAM_WAITBOSS_PC1 gives 7, CAM_WAITBOSS_PC3. The dungeon
  		/// sets follow the same pattern, starting at 42, 47, 52 and 57. The numbered variants from
  		/// 70 on sit apart from their base cameras, so base + 1 never reaches them; CAM_TALK is 40
  		/// but CAM_TALK_S is 94.
  		/// </summary>
  		CAM_WAIT_PC1	// 地上地上 主人公PT左端の待機カメラ
		, CAM_WAIT_PC2	// 地上地上 主人公PT左から２番目の待機カメラ
		, CAM_WAIT_PC3	// 地上地上 主人公PT中央の待機カメラ
		, CAM_WAIT_PC4	// 地上地上 主人公PT右から２番目の待機カメラ
		, CAM_WAIT_PC5	// 地上地上 主人公PT右端の待機カメラ
		, CAM_WAITBOSS_PC1	// 地上地上 主人公PT左端の待機カメラ(ボス)
		, CAM_WAITBOSS_PC2	// 地上地上 主人公PT左から２番目の待機カメラ(ボス)
		, CAM_WAITBOSS_PC3	// 地上地上 主人公PT中央の待機カメラ(ボス)
		, CAM_WAITBOSS_PC4	// 地上地上 主人公PT右から２番目の待機カメラ(ボス)
		, CAM_WAITBOSS_PC5	// 地上地上 主人公PT右端の待機カメラ(ボス)
		
		, CAM_ATTACK_PC	// 地上地上 攻撃フレーム 主人公の攻撃カメラ
		, CAM_ATTACK_EN	// 地上地上 攻撃フレーム 敵の防御カメラ
		, CAM_ATTACKBOSS_EN	// 地上地上 攻撃フレーム 敵の防御カメラ(ボス)
		
		, CAM_CAST_PC	// 地上地上 唱え フレーム 主人公の詠唱カメラ
		, CAM_CAST_EN	// 地上地上 唱え フレーム 敵の防御カメラ
		, CAM_CASTBOSS_EN	// 地上地上 唱え フレーム 敵の防御カメラ(ボス)
		
		, CAM_HIT_MAGIC_EN_SINGLE_S	// 地上地上 魔法 単体 小 敵単体の小回復カメラ
		, CAM_HIT_MAGIC_EN_SINGLE_M	// 地上地上 魔法 単体 中 敵単体の中回復カメラ
		, CAM_HIT_MAGIC_EN_SINGLE_L	// 地上地上 魔法 単体 大 敵単体の大回復カメラ
		, CAM_HIT_MAGIC_ENBOSS_SINGLE_S	// 地上地上 魔法 単体 小 敵単体の小回復カメラ(ボス)
		, CAM_HIT_MAGIC_ENBOSS_SINGLE_M	// 地上地上 魔法 単体 中 敵単体の中回復カメラ(ボス)
		, CAM_HIT_MAGIC_ENBOSS_SINGLE_L	// 地上地上 魔法 単体 大 敵単体の大回復カメラ(ボス)
		
		, CAM_HIT_MAGIC_EN_ALL	// 地上地上 魔法 全体 敵PT全体の魔法カメラ
		, CAM_HIT_MAGIC_ENBOSS_ALL	// 地上地上 魔法 全体 敵PT全体の魔法カメラ(ボス)
		
		, CAM_HIT_MAGIC_PC_SINGLE_S	// 地上地上 蘇生回復阻害 単体 小 主人公単体の蘇生回復阻害小カメラ
		, CAM_HIT_MAGIC_PC_SINGLE_M	// 地上地上 蘇生回復阻害 単体 中 主人公単体の蘇生回復阻害中カメラ
		, CAM_HIT_MAGIC_PC_SINGLE_L	// 地上地上 蘇生回復阻害 単体 大 主人公単体の蘇生回復阻害大カメラ
		
		, CAM_HIT_MAGIC_PC_ALL	// 地上地上 蘇生回復阻害 全体 主人公PT全体の蘇生回復阻害カメラ
		
		, CAM_HIT_MELEE_EN_SINGLE	// 地上地上 物理 単体 敵単体の物理カメラ
		, CAM_HIT_MELEE_ENBOSS_SINGLE	// 地上地上 物理 単体 敵単体の物理カメラ(ボス)
		
		, CAM_HIT_MELEE_EN_ALL	// 地上地上 物理 全体 敵PT全体の物理カメラ
		, CAM_HIT_MELEE_ENBOSS_ALL	// 地上地上 物理 全体 敵PT全体の物理カメラ(ボス)
		
		, CAM_HIT_BREATH_EN	// 地上地上 ブレス 全体 敵PT全体のブレスカメラ
		, CAM_HIT_BREATH_ENBOSS	// 地上地上 ブレス 全体 敵PT全体のブレスカメラ(ボス)
		, CAM_HIT_BREATH_PC	// 地上地上 ブレス 全体 主人公PT全体のブレスカメラ
		
		, CAM_ENCOUNT_NORMAL	// 地上地上 エンカウント 敵PT全体のエンカウントカメラ
		, CAM_ENCOUNT_BOSS	// 地上地上 エンカウント ボスPTのエンカウントカメラ
		, CAM_ENCOUNT_BOSS_S	// 地上地上 エンカウント ボスPT(小)のエンカウントカメラ
		, CAM_ENCOUNT_BOSS_M	// 地上地上 エンカウント ボスPT(中)のエンカウントカメラ
		, CAM_ENCOUNT_BOSS_L	// 地上地上 エンカウント ボスPT(大)のエンカウントカメラ

		, CAM_TALK				// 地上地上 トーク(長丁場時に入る待機カメラを代用)
		, CAM_ENCOUNT_NEXTWAVE	// ダンジョン 敵PT全体の次のウェーブエンカウントカメラ
		
		, CAM_WAIT_S_PC1	// ダンジョン 主人公PT左端の待機カメラ(小)
		, CAM_WAIT_S_PC2	// ダンジョン 主人公PT左から２番目の待機カメラ(小)
		, CAM_WAIT_S_PC3	// ダンジョン 主人公PT中央の待機カメラ(小)
		, CAM_WAIT_S_PC4	// ダンジョン 主人公PT右から２番目の待機カメラ(小)
		, CAM_WAIT_S_PC5	// ダンジョン 主人公PT右端の待機カメラ(小)
		, CAM_WAIT_L_PC1	// ダンジョン 主人公PT左端の待機カメラ(大)
		, CAM_WAIT_L_PC2	// ダンジョン 主人公PT左から２番目の待機カメラ(大)
		, CAM_WAIT_L_PC3	// ダンジョン 主人公PT中央の待機カメラ(大)
		, CAM_WAIT_L_PC4	// ダンジョン 主人公PT右から２番目の待機カメラ(大)
		, CAM_WAIT_L_PC5	// ダンジョン 主人公PT右端の待機カメラ(大)
		, CAM_WAITBOSS_S_PC1	// ダンジョン 主人公PT左端の待機カメラ(ボス／小)
		, CAM_WAITBOSS_S_PC2	// ダンジョン 主人公PT左から２番目の待機カメラ(ボス／小)
		, CAM_WAITBOSS_S_PC3	// ダンジョン 主人公PT中央の待機カメラ(ボス／小)
		, CAM_WAITBOSS_S_PC4	// ダンジョン 主人公PT右から２番目の待機カメラ(ボス／小)
		, CAM_WAITBOSS_S_PC5	// ダンジョン 主人公PT右端の待機カメラ(ボス／小)
		
		, CAM_WAITBOSS_L_PC1	// ダンジョン 主人公PT左端の待機カメラ(ボス／大)
		, CAM_WAITBOSS_L_PC2	// ダンジョン 主人公PT左から２番目の待機カメラ(ボス／大)
		, CAM_WAITBOSS_L_PC3	// ダンジョン 主人公PT中央の待機カメラ(ボス／大)
		, CAM_WAITBOSS_L_PC4	// ダンジョン 主人公PT右から２番目の待機カメラ(ボス／大)
		, CAM_WAITBOSS_L_PC5	// ダンジョン 主人公PT右端の待機カメラ(ボス／大)
		
		, CAM_START_BATTLE	// 汎用 主人公PT占拠フレームのバトル開始カメラ
		, DUMMY_CAM_WIN	// 汎用 主人公PT占拠フレームのフェードアウト用ダミーカメラ
		, CAM_CHARACHANGE	// 汎用 リザルトフレーム → バトル再開時カメラ
		, CAM_DEADBOSS	// 汎用 リザルトフレーム → 敵PTのボスが戦闘不能になった時のカメラ

		, CAM_ATTACKBOSS_PC	// ボスの運命歪みパートを主人公に切り替える前の攻撃カメラ

		// 臨時ドラマ用カメラ
		, CAM_DRAMA_BOSS1
		, CAM_DRAMA_BOSS2

		, CAM_SECRET_EN_SPAWN

		, CAM_ATTACK_PC2	// 地上地上 攻撃フレーム 主人公の攻撃カメラ（予備）（除外）

		// αログレス演出で、追加したバトルカメラ。
		, CAM_ATTACK_PC3	// 地上地上 攻撃フレーム 主人公の攻撃カメラ（予備）（除外）
		, CAM_HIT_MAGIC_EN_ALL2	// 地上地上 魔法 全体 敵PT全体の魔法カメラ
		, CAM_HIT_MAGIC_EN_ALL3	// 地上地上 魔法 全体 敵PT全体の魔法カメラ
		, CAM_CAST_PC2	// 地上地上 唱え フレーム 主人公の詠唱カメラ（除外）
		, CAM_CAST_PC3	// 地上地上 唱え フレーム 主人公の詠唱カメラ
		, CAM_HIT_MAGIC_EN_SINGLE_S2	// 地上地上 魔法 単体 小 敵単体の小回復カメラ
		, CAM_HIT_MAGIC_EN_SINGLE_M2	// 地上地上 魔法 単体 中 敵単体の中回復カメラ
		, CAM_HIT_MAGIC_EN_SINGLE_L2	// 地上地上 魔法 単体 大 敵単体の大回復カメラ
		, CAM_HIT_MAGIC_EN_SINGLE_S3	// 地上地上 魔法 単体 小 敵単体の小回復カメラ
		, CAM_HIT_MAGIC_EN_SINGLE_M3	// 地上地上 魔法 単体 中 敵単体の中回復カメラ
		, CAM_HIT_MAGIC_EN_SINGLE_L3	// 地上地上 魔法 単体 大 敵単体の大回復カメラ
		, CAM_HIT_MAGIC_PC_SINGLE_S2	// 地上地上 蘇生回復阻害 単体 小 主人公単体の蘇生回復阻害小カメラ
		, CAM_HIT_MAGIC_PC_SINGLE_M2	// 地上地上 蘇生回復阻害 単体 中 主人公単体の蘇生回復阻害中カメラ
		, CAM_HIT_MAGIC_PC_SINGLE_L2	// 地上地上 蘇生回復阻害 単体 大 主人公単体の蘇生回復阻害大カメラ
		, CAM_HIT_MAGIC_PC_SINGLE_S3	// 地上地上 蘇生回復阻害 単体 小 主人公単体の蘇生回復阻害小カメラ
		, CAM_HIT_MAGIC_PC_SINGLE_M3	// 地上地上 蘇生回復阻害 単体 中 主人公単体の蘇生回復阻害中カメラ
		, CAM_HIT_MAGIC_PC_SINGLE_L3	// 地上地上 蘇生回復阻害 単体 大 主人公単体の蘇生回復阻害大カメラ
		, CAM_CAST_EN2	// 地上地上 唱え フレーム 敵の防御カメラ（除外）
		, CAM_CAST_EN3	// 地上地上 唱え フレーム 敵の防御カメラ
		, CAM_ATTACK_EN2	// 地上地上 攻撃フレーム 敵の防御カメラ（除外）
		, CAM_ATTACK_EN3	// 地上地上 攻撃フレーム 敵の防御カメラ
		, CAM_HIT_MAGIC_PC_ALL2	// 地上地上 蘇生回復阻害 全体 主人公PT全体の蘇生回復阻害カメラ
		, CAM_HIT_MAGIC_PC_ALL3	// 地上地上 蘇生回復阻害 全体 主人公PT全体の蘇生回復阻害カメラ

		, CAM_TALK_S	// 地上地上 トーク短丁場
		, CAM_TALK_L	// 地上地上 トーク長丁場

		// ボス待機(小中大の順)、門番登場(小中大の順)、パーティ待機(通常/ボス × 小中大 × 位置1～5)。
		// 大きさや位置を先頭に足して選ぶので、この並びのまま使う
		, CAM_WAIT_SMALL_BOSS
		, CAM_WAIT_MIDDLE_BOSS
		, CAM_WAIT_LARGE_BOSS
		, GK_Side_S
		, GK_Side_M
		, GK_Side_L
		, CAM_PARTY_WAIT_NOMAL_S1
		, CAM_PARTY_WAIT_NOMAL_S2
		, CAM_PARTY_WAIT_NOMAL_S3
		, CAM_PARTY_WAIT_NOMAL_S4
		, CAM_PARTY_WAIT_NOMAL_S5
		, CAM_PARTY_WAIT_NOMAL_M1
		, CAM_PARTY_WAIT_NOMAL_M2
		, CAM_PARTY_WAIT_NOMAL_M3
		, CAM_PARTY_WAIT_NOMAL_M4
		, CAM_PARTY_WAIT_NOMAL_M5
		, CAM_PARTY_WAIT_NOMAL_L1
		, CAM_PARTY_WAIT_NOMAL_L2
		, CAM_PARTY_WAIT_NOMAL_L3
		, CAM_PARTY_WAIT_NOMAL_L4
		, CAM_PARTY_WAIT_NOMAL_L5
		, CAM_PARTY_WAIT_BOSS_S1
		, CAM_PARTY_WAIT_BOSS_S2
		, CAM_PARTY_WAIT_BOSS_S3
		, CAM_PARTY_WAIT_BOSS_S4
		, CAM_PARTY_WAIT_BOSS_S5
		, CAM_PARTY_WAIT_BOSS_M1
		, CAM_PARTY_WAIT_BOSS_M2
		, CAM_PARTY_WAIT_BOSS_M3
		, CAM_PARTY_WAIT_BOSS_M4
		, CAM_PARTY_WAIT_BOSS_M5
		, CAM_PARTY_WAIT_BOSS_L1
		, CAM_PARTY_WAIT_BOSS_L2
		, CAM_PARTY_WAIT_BOSS_L3
		, CAM_PARTY_WAIT_BOSS_L4
		, CAM_PARTY_WAIT_BOSS_L5
	}
}
