/*
 * Drives the magatama detail dialog. OnStart builds the view once from the model's magatama.
 * StartControl wires the dialog's close to leaving the scene, and StopControl unhooks it, so a
 * close while control is stopped triggers nothing.
 */
using UnityEngine;

namespace Peltevex.Scenes.Magatama.Detail
{
    public class Control : MonoBehaviour
    {
        Scene scene_ = default;
        Model model_ = default;
        View view_ = default;

        public void OnInit()
        {
        }

        public void OnStart()
        {
            // The view is created only on the first start; later starts keep the existing dialog.
            if (view_ == null)
            {
                view_ = View.Create(model_.Magatama);
            }
        }

        public void StartControl()
        {
            view_.onClosed = delegate
            {
                scene_.OnNextScene(null, null);
            };
        }

        public void StopControl()
        {
            view_.onClosed = null;
        }

        public void OnEnd()
        {
        }

        public void OnBack()
        {
            // Back does not change scene directly; it asks the dialog to close with -1.
            view_.Close(-1);
        }

    } // class Control
} // namespace Peltevex.Scenes.Magatama.Detail
