using UnityEngine;

namespace Assets.Core.Game.Dialogs
{
    /// <summary>A dialog of the game: Init hands it the manager, Show and Hide run its hooks.</summary>
    public abstract class ModalDialogController : MonoBehaviour
    {
        protected Manager.GameManager _manager;

        public void Init(Manager.GameManager manager)
        {
            _manager = manager;
            OnInit();
        }

        public void Show()
        {
            OnShown();
        }

        public void Hide()
        {
            OnHide();
        }

        protected abstract void OnInit();

        protected abstract void OnShown();

        protected abstract void OnConfirmButtonClick();

        protected abstract void OnBackgroundButtonClick();

        protected virtual void OnHide()
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
