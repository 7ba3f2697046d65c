/*
 * Shows one numbered key slot as usable or locked, and reports a click on a usable key through
 * onClick only after the key's off animation settles. Setup picks the slot's sprites, applies the
 * state and wires the button, and Refresh can later change the state and number.
 */
using UnityEngine;
using UnityEngine.UI;
using TALVORA.Touch;
using System.Collections;

namespace Peltevex.Scenes.Dungeon.UI {
	
	/// <summary>
	/// 鍵の演出
	/// </summary>
	public class BoxKeyView : MonoBehaviour {

		[SerializeField] private Animator anim;	// アニメータ
		[SerializeField] private Button btn_key; //鍵　ボタン
		[SerializeField] private Text txt_key; //鍵　番号
		[SerializeField] private Material normMat;
		[SerializeField] private Material greyMat;
		[SerializeField] private Image print_img;
		[SerializeField] private Image print_light_img;
		[SerializeField] private Sprite[] print_imgs;
		[SerializeField] private Sprite[] print_light_imgs;

		private int keyNum;
		private bool keyEnabled;


		public void Setup(bool is_open,int num)
		{
			if( print_imgs != null && print_light_imgs != null )
			{
				// Sprites cycle by slot number; num 5 with 3 sprites uses index 2.
				print_img.sprite = print_imgs [num % print_imgs.Length];
				print_light_img.sprite = print_light_imgs [num % print_light_imgs.Length];
			}

			this.Refresh ( is_open,num);
			btn_key.onClick.AddListener (this.OnClick);
		}
		public void Refresh(bool is_open,int num)
		{
			// Kept so a later click reports the number from the most recent Refresh.
			this.keyNum = num;
			this.anim.enabled = false;
			this.anim.enabled = true;
			if ( is_open ) 
			{
				//鍵が開いている表示
				btn_key.image.color = Color.magenta;
				// Shown 1-based, so slot 0 reads "1".
				txt_key.text = (num + 1).ToString ();
				btn_key.image.material = normMat;
				this.keyEnabled = true;


				this.anim.SetTrigger("set_on");



			} 
			else 
			{ 
				//鍵が開いていない表示
				btn_key.image.color = Color.grey;
				txt_key.text = (num + 1).ToString ();
				btn_key.image.material = greyMat;

				this.keyEnabled = false;

				this.anim.SetTrigger("set_off");


			}

		}

		private void OnClick(){

			if( this.keyEnabled )
			{
				// A usable key with no handler assigned ignores the click.
				if(onClick!=null)
				{
					this.anim.SetTrigger("on_to_off");

					StartCoroutine( this.ClickProc(this.keyNum) );

				}
			}
			else
			{
				// Locked keys show a floating message instead of animating.
				Common.UI.FlyText.View.Add( TALVORA.Text.Manager.GetText("dungeon_socbox_keyhall_ng") );
			};
		}

		private IEnumerator ClickProc(int keyNum)
		{
			
			// Removes the listener Setup added, so the key takes one click until Setup runs again.
			this.btn_key.onClick.RemoveAllListeners ();

			while (
				!anim.GetCurrentAnimatorStateInfo( 0 ).IsName( "dungeon_social_box_key_item_off_stay" )
			) {
				yield return 0;
			}
			// Called only once the animator has reached the off stay state.
			onClick( keyNum );
		}

        public System.Action<int> onClick;      // クリック時の処理
	}
}
