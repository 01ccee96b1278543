using System.Collections.ObjectModel;
using System.ComponentModel;


namespace Randum
{
    /// <summary>
    /// As coleções de dados exigem geralmente "INotifyPropertyChanged": ao inicializar algo novo, deverá mostrar os elementos de "ItemViewModel"Em InitializeData)
    /// </summary>
    public class MainViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Items is created once and its setter is private, so bindings always see the same
        /// collection.
        /// </summary>
        public MainViewModel()
        {
            this.Items = new ObservableCollection<ItemViewModel>();
        }

        //Todos os sub itens irão aqui!
        public ObservableCollection<ItemViewModel> Items { get; private set; }


        private bool _isDataLoaded;
        public bool IsDataLoaded
        {
            get
            {
                return _isDataLoaded;
            }
            set
            {
                // Equal values raise no notification.
                if (value != _isDataLoaded)
                {
                    _isDataLoaded = value;
                    NotifyPropertyChanged("IsDataLoaded");
                }
            }
        }

        /// <summary>
        /// Initializes the properties with the initial data
        /// </summary>
        public void LoadData()
        {
            // Each call appends four items, with LineThree suffixed 0 to 3, and never clears
            // Items. Repeat calls add duplicates, which is why callers check IsDataLoaded first.
            // IsDataLoaded is set true only after all four are added.
            for (int i = 0; i < 4; i++)
            {
                ItemViewModel item = new ItemViewModel() { LineOne = "Arquivo para todos os itens: ", LineTwo = "Arquivo para todos os itens: " };
                item.LineThree = "Arquivo para todos os itens" + i;
                this.Items.Add(item);
            }

            //Essa variável, na verdade, é inútil. Fiz ela apenas para informar que:
            // 1. Todos os itens já foram carregados, e não serão mais alterados nem etc
            // 2.sempre mude para true quando se define mais dados (Então, se na função data itens se tornar 9, colocar dados nova;

            this.IsDataLoaded = true;
        }


        #region INotifyPropertyChanged
        //Armazena e envia os avisos de alteração nas aplicações. 
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The event is null with no subscribers, and raising it then would throw.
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
