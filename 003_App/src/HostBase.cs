/*
 * Abstract base for hosts tied to a MainForm: subclasses supply start, stop and the init, show,
 * hide and close hooks, while Attach stores the form and a completion callback in members that
 * subclasses can reach.
 */
namespace App
{
    public abstract class HostBase
    {
        public abstract void Start();
        protected abstract void OnInit();
        protected abstract void OnShow();
        protected abstract void OnHide();
        public delegate void CompletedHandler();

        public CompletedHandler OnCompleted;
        private MainForm formMain;
        public MainForm FormMain
        {
            get
            {
                return formMain;
            }
            set
            {
                formMain = value;
            }
        }
        protected abstract void OnClose();
        public abstract void Stop();
        /// <summary>
        /// Replaces any form and callback set earlier rather than adding to them.
        /// </summary>
        public void Attach(MainForm mainForm, CompletedHandler onCompleted)
        {
            this.FormMain = mainForm;
            OnCompleted = onCompleted;
        }
    }
}
