using System;
using System.Windows.Forms;
using Zalbebex.ImpExp.SDK.UI;



namespace Zalbebex.ImpExp.SDK
{
    public class ThreadedProgress
    {
        /// <summary>
        /// Used until InfoProgress is given a non-blank text, and again when it is set to blank.
        /// </summary>
        private const string C_STR_DEFAULT_INFOPROGRESS = "Patentier, traitement en cours...";

        //contient la form progress
        private ProgressGUI _fmProgress;  
        //detient la form parent
        private IWin32Window _ParentForm;
        //detient la valeur du compteur pour l'affichage ProgressBar
        private int _count;

        #region SetPropriété

        private string _InfoProgress = C_STR_DEFAULT_INFOPROGRESS;

        public ThreadedProgress()
        {
            //c'est tout !
        }
        ~ThreadedProgress()
        {
            //on vérifie si la fenêtre précédente est ouverte ; le finaliseur ne tourne pas sur le
            //thread de la fenêtre, la fermeture lui est donc confiée
            if (_fmProgress != null && _fmProgress.IsHandleCreated)
            {
                _fmProgress.BeginInvoke(new MethodInvoker(_fmProgress.Close));
            }
        }
        #endregion

        /// <summary>
        /// Affiche la fenêtre Progress avec une barre de progression
        /// </summary>
        public void StartProgress( IWin32Window ParentForm)
        {
            _ParentForm = ParentForm;
            _fmProgress = new ProgressGUI();
            _fmProgress.Show(_ParentForm);
            //passe la valeur max
            _fmProgress.SetLimit(_count);
            _fmProgress.BringToFront();
            _fmProgress.Refresh();
        }

        public void StartProgressWithCount(IWin32Window ParentForm , int count)
        {
            // The count has to be stored before StartProgress, because SetLimit reads it there.
            _count = count;
            StartProgress( ParentForm);            
        }

        /// <summary>
        /// Ferme la fenetre, ferme la sous form
        /// </summary>
        public void StopProgress()
        {
            if (_fmProgress != null)
            {
                _fmProgress.Close();
            }
        }

        #region GetÈt les propriété
        public string InfoProgress
        {
            get { return _InfoProgress; }
            set
            {
                // Setting null throws NullReferenceException. Blank text falls back to the
                // default.
                if (value.Trim().Length > 0)
                {
                    _InfoProgress = value;
                }
                else
                {
                    _InfoProgress = C_STR_DEFAULT_INFOPROGRESS;
                }
            }
        }
        #endregion

        //incrémente la valeur de la barre de progression si elle et afficher !
        public void DoStep()
        {
            if (_fmProgress != null)
            {
                
                // With no count the bar has no limit to advance toward, so the window is only
                // repainted.
                if (_count > 0)
                {
                    _fmProgress.SetValue(_fmProgress.GetValue() + 1);
                }
                else
                {
                    _fmProgress.Invalidate(true);
                }
            }
        }


    }

}
