using System;

namespace UI
{
    public interface IUIController
    {
        event Action<IUIController, bool> RequestFocus;
        event Action<IUIController> ViewShown;
        event Action<IUIController> ViewHidden;

        bool IsViewVisible { get; }
        UIViewType UIViewType { get; }

        void ShowView();
        void HideView();
    }
}
