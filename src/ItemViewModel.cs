/*
 * Holds three text lines for one list entry and raises PropertyChanged with the property's name
 * when a setter receives a value different from the stored one. Bound controls therefore refresh
 * only on real changes.
 */
using System.ComponentModel;

namespace Randum
{
    

    //Para mais informações: veja o link: "http://go.microsoft.com/fwlink/?LinkID=242324"
    public class ItemViewModel : INotifyPropertyChanged
    {
        #region Atributos que serão conectados na listbox da página principal     

        private string _lineOne;
        private string _lineTwo;
        private string _lineThree;

        
        #endregion

        
        #region Geters e Setters

        public string LineOne
        {
            get
            {
                return _lineOne;
            }
            set
            {
                // The comparison comes before the assignment, so setting an equal string again
                // raises no event. The != operator compares string contents, so a separate string
                // object with the same text also counts as unchanged.
                if (value != _lineOne)
                {
                    _lineOne = value;
                    NotifyPropertyChanged("LineOne");
                }
            }
        }

        public string LineTwo
        {
            get
            {
                return _lineTwo;
            }
            set
            {
                if (value != _lineTwo)
                {
                    _lineTwo = value;
                    NotifyPropertyChanged("LineTwo");
                }
            }
        }

        public string LineThree
        {
            get
            {
                return _lineThree;
            }
            set
            {
                if (value != _lineThree)
                {
                    _lineThree = value;
                    NotifyPropertyChanged("LineThree");
                }
            }
        }
        #endregion

        #region Mensagem de notificação de alterações (não mexe)
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Nothing is raised while no handler is subscribed, so the setters can run before any
        /// binding attaches. The name passed must match the property's name exactly for bindings to
        /// react.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            if (null != PropertyChanged)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
