using System.IO;
using UnityEngine;
using Peltevex.Scenes.Battle;

namespace Peltevex.Scenes.Battle
{
	/// <summary>
	/// カメラのアニメーション
	/// </summary>
	public class CameraAnimation
	{
		/// <summary>
		/// カメラのターゲット
		/// </summary>
		public enum TargetType
		{
			/// <summary>
			/// Stored in a node as the byte origin_ and target_ values; the numbers must match the
			/// binary data.
			/// </summary>
			MAP   =  0,
			ENEMY =  1,
			PC    =  2,
			ENEMY_VP   =  3,
			PC_VP    =  4,
			NONE  =  5,
			AVERAGE_PC_VP_ENEMY_VP = 6,
			AVERAGE_PC_ENEMY = 7,
			AVERAGE_PC_PC_VP = 8,
			AVERAGE_ENEMY_ENEMY_VP = 9,
			ENEMY_CENTER = 10,
			PARTY_CENTER = 11
		}

		/// <summary>
		/// Stored in a node as fitTarget_.
		/// </summary>
		public enum FitTarget
		{
			NONE = 0,
			ENEMY_ALL = 1,
			PARTY_ALL = 2,
			ENEMY_TARGET = 3,
			PARTY_TARGET = 4,
			BOTH_TARGETS = 5,
		}

		/// <summary>
		/// エフェクト
		/// </summary>
		public enum EffectType
		{
			NONE = 0,
			SHAKE = 1,
		}

		/// <summary>
		/// Stored in a node as lerp_.
		/// </summary>
		public enum LerpType
		{
			LINEAR = 0,
			EASEIN = 1,
			EASEOUT = 2,
			EASEINOUT = 3
		}

		/// <summary>
		/// 経路ノード
		/// </summary>
		public struct Node
		{
			/// <summary>
			/// インデックス
			/// </summary>
			public short index_;
			/// <summary>
			/// 始点
			/// </summary>
			public short origin_;
			/// <summary>
			/// 終点
			/// </summary>
			public short target_;
			/// <summary>
			/// 移動タイプ
			/// </summary>
			public byte move_;
			/// <summary>
			/// エフェクト
			/// </summary>
			public byte effect_;
			/// <summary>
			/// 経過時間(ミリ秒)
			/// </summary>
			public int timeInMsec_;
			/// <summary>
			/// 始点オフセット
			/// </summary>
			public Vector3 originOffset_;
			/// <summary>
			/// 終点オフセット
			/// </summary>
			public Vector3 targetOffset_;
			/// <summary>
			/// 回転角度
			/// </summary>
			public Vector3 rotation_;
			/// <summary>
			/// 存在しないターゲットの回避
			/// </summary>
			public byte fitTarget_;
			/// <summary>
			/// FOV Y
			/// </summary>
			public float fovy_;
			/// <summary>
			/// Lerpの種類
			/// </summary>
			public byte lerp_;
			/// <summary>
			/// FOV Y Min
			/// </summary>
			public float fovyMin_;
			/// <summary>
			/// FOV Y Max
			/// </summary>
			public float fovyMax_;

			/// <summary>
			/// データの初期化
			/// </summary>
			public void initialize()
			{
				// Only the field of view values get defaults; all other fields stay zero.
				fovy_ = 60.0f;
				fovyMin_ = 0;
				fovyMax_ = 60.0f;
			}
			/// <summary>
			/// バイナリ読み込み
			/// </summary>
			public static void readBin(BinaryReader breader, out Node node)
			{
				// Fields are read in file order with no version or size check: three Int16, two
				// bytes, one Int32, nine floats, a byte, a float, a byte and two floats, 51 bytes
				// per node.
				node.index_ = breader.ReadInt16();
				node.origin_ = breader.ReadInt16();
				node.target_ = breader.ReadInt16();
				node.move_ = breader.ReadByte();
				node.effect_ = breader.ReadByte();
				node.timeInMsec_ = breader.ReadInt32();

				node.originOffset_.x = breader.ReadSingle();
				node.originOffset_.y = breader.ReadSingle();
				node.originOffset_.z = breader.ReadSingle();

				node.targetOffset_.x = breader.ReadSingle();
				node.targetOffset_.y = breader.ReadSingle();
				node.targetOffset_.z = breader.ReadSingle();

				node.rotation_.x = breader.ReadSingle();
				node.rotation_.y = breader.ReadSingle();
				node.rotation_.z = breader.ReadSingle();
				node.fitTarget_ = breader.ReadByte();

				node.fovy_ = breader.ReadSingle();
				
				node.lerp_ = breader.ReadByte();
				node.fovyMin_ = breader.ReadSingle();
				node.fovyMax_ = breader.ReadSingle();
				
			}
		}

		/// <summary>
		/// ノード配列
		/// </summary>
		private Node[] nodes_;
		/// <summary>
		/// 名前
		/// </summary>
		private string name_ = string.Empty;
		/// <summary>
		/// 名前
		/// </summary>
		public string Name
		{
			get { return name_; }
			set { name_ = value; }
		}
		/// <summary>
		/// ノード配列の要素数
		/// </summary>
		public int Length
		{
			get
			{
				// A null array counts as zero nodes.
				return nodes_ == null ?  0 : nodes_.Length;
			}
		}
		/// <summary>
		/// ノードの参照
		/// </summary>
		public Node this[int index]
		{
			get
			{
				return nodes_[index];
			}
		}
		/// <summary>
		/// ノードの取得
		/// </summary>
		public Node[] getNodes()
		{
			return nodes_;
		}
		/// <summary>
		/// 末尾ノードの取得
		/// </summary>
		public Node getLastNode()
		{
			// Throws when there are no nodes.
			return nodes_[nodes_.Length - 1];
		}
		/// <summary>
		/// 比較
		/// </summary>
		public static int Compare(Node n0, Node n1)
		{
			// Orders nodes by index_; the difference of two shorts cannot overflow an int.
			return n0.index_ - n1.index_;
		}
		/// <summary>
		/// ノードの追加
		/// </summary>
		public void add()
		{
			int l = Length;
			// The cap of 32767 keeps every position representable in the short index_.
			if(32767 <= l)
			{
				// これ以上の要素はない
				return;
			}

			if(nodes_ == null)
			{
				// 新規
				nodes_ = new Node[1];
			}
			else
			{
				// 追加
				System.Array.Resize<Node>(ref nodes_, nodes_.Length + 1);
			}

			// The first node gets defaults; later nodes start as a copy of the previous last node.
			if(l <= 0)
			{
				// 初期化
				nodes_[l].initialize();
			}
			else
			{
				// 最終要素のコピー
				nodes_[l] = nodes_[l - 1];
			}
			
			// インデックスを再設定
			nodes_[l].index_ = (short)l;
		}
		/// <summary>
		/// ノードの追加
		/// </summary>
		public void add(Node node)
		{
			int l = Length;
			if(32767 <= l)
			{
				// これ以上の要素はない
				return;
			}
			
			if(nodes_ == null)
			{
				// 新規
				nodes_ = new Node[1];
			}
			else
			{
				// 追加
				System.Array.Resize<Node>(ref nodes_, nodes_.Length + 1);
			}
			
			// 要素のコピー
			nodes_[l] = node;
			
			// インデックスを再設定
			nodes_[l].index_ = (short)l;
		}
		/// <summary>
		/// ノードの挿入
		/// </summary>
		public void addAfter(int index)
		{
			// An index outside the array, including any index on an empty animation, is ignored.
			if(32767 <= Length)
			{
				// これ以上の要素はない
				return;
			}
			if(Length <= index)
			{
				// 境界外
				return;
			}

			// 要素を追加領域確保
			System.Array.Resize<Node>(ref nodes_, nodes_.Length + 1);

			// The new node goes right after index, as a copy of the node at index; for example
			// addAfter(1) on three nodes shifts node 2 to 3 and copies node 1 into 2.
			index = index + 1;
			for(int i = nodes_.Length - 1; index < i; i--)
			{
				// 後半シフト
				nodes_[i] = nodes_[i -1];
				nodes_[i].index_ = (short)i;
			}
			
			// 残留を新規登録
			if(index <= 0)
			{
				// Never reached, since index is at least 1 after the increment.
				nodes_[index].initialize();
			}
			else
			{
				nodes_[index] = nodes_[index - 1];
			}
			nodes_[index].index_ = (short)index;
		}
		/// <summary>
		/// ノードの削除
		/// </summary>
		public void remove(Node node)
		{
			// Removes by node.index_, not by matching the node contents, so the index must be
			// current.
			if(Length <= node.index_)
			{
				return;
			}

			// Removing the only node leaves the array null rather than empty.
			if(Length <= 1)
			{
				// 要素がなくなる場合
				nodes_ = null;
				return;
			}

			// 指定ノードから前半シフト
			int c = node.index_;
			for(int i = c; i < nodes_.Length - 1; i++)
			{
				nodes_[i] = nodes_[i + 1];

				// インデックスを再設定
				nodes_[i].index_ = (short)i;
			}

			// 要素を減らす
			System.Array.Resize<Node>(ref nodes_, nodes_.Length - 1);

		}
		/// <summary>
		/// バイナリ読み込み
		/// </summary>
		public static void readBin(BinaryReader breader, out CameraAnimation anim)
		{
			anim = new CameraAnimation();

			anim.Name = breader.ReadString();
			
			// A count of zero or less leaves nodes_ null; the name is still read first.
			int l = breader.ReadInt32();
			if(l <= 0)
			{
				// 無し
				return;
			}
			
			anim.nodes_ = new Node[l];
			for(int i = 0; i < l; i++)
			{
				Node.readBin(breader, out anim.nodes_[i]);
			}
		}
		/// <summary>
		/// インデックスの再設定
		/// </summary>
		public void resetIndices()
		{
			// Use after editing or loading so each index_ equals its array position, which remove
			// and Compare rely on.
			if(nodes_ == null)
			{
				return;
			}
			
			for(int i = 0; i < nodes_.Length; i++)
			{
				nodes_[i].index_ = (short)i;
			}
		}
	}
}
