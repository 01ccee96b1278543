/*
 * Runs two animated random draws on one page. One fills lb with a run of yes/no answers; the other
 * fills cBox with picks from strings the user types into an InputPrompt. Each draw runs on a
 * BackgroundWorker that only sleeps and posts work to the Dispatcher, so entries appear one every
 * 200 ms and the last one is selected as the result. Each entry slides in from the left. The list
 * scrolls to its bottom by animating a dependency property whose change callback moves the list's
 * inner ScrollViewer, which mainPage_Loaded_1 must have found first.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using Coding4Fun.Phone.Controls;
using System.Threading;
using Artefact.Animation;
using System.Windows.Controls.Primitives;
using Microsoft.Phone.Shell;

namespace Randum
{
    public partial class MainPage : PhoneApplicationPage, INotifyPropertyChanged
    {
        #region Variáveis Locais e Públicas

		/// <summary>
		/// Scrolling lb works by tweening this value with ArtefactAnimator. The change callback
		/// then passes each new value to ScrollToVerticalOffset, the only way the offset is set
		/// here.
		/// </summary>
		public static readonly DependencyProperty ListBoxScrollOffsetProperty =
														DependencyProperty.Register("ListBoxScrollOffset",
														typeof(double),
														typeof(MainPage),
														new PropertyMetadata((double)0
														, new PropertyChangedCallback(OnListBoxScrollOffsetChanged)));

        /// <summary>
        /// Same mechanism for cBox; the default 0 is the top of the list.
        /// </summary>
        public static readonly DependencyProperty ListBoxScrollOffsetProperty2 =
                                                        DependencyProperty.Register("ListBoxScrollOffset2",
                                                        typeof(double),
                                                        typeof(MainPage),
                                                        new PropertyMetadata((double)0
                                                        , new PropertyChangedCallback(OnListBoxScrollOffsetChanged2)));

        Random rand = new Random();
        /// <summary>
        /// bcg fills lb, bcg2 draws from the custom list into cBox, and bcg3 refills cBox with the
        /// custom list itself.
        /// </summary>
        BackgroundWorker bcg = new BackgroundWorker();
        BackgroundWorker bcg2 = new BackgroundWorker();
        BackgroundWorker bcg3 = new BackgroundWorker();
        /// <summary>
        /// These are static so the static change callbacks can reach them. They stay null until
        /// mainPage_Loaded_1 finds them.
        /// </summary>
        private static ScrollViewer _scrollViewer;
        private static ScrollViewer _scrolViewer2;
        /// <summary>
        /// These hold the last entry added to each list; after a draw it is selected to mark the
        /// result.
        /// </summary>
        ListBoxItem item;
        ListBoxItem item2;
        /// <summary>
        /// Strings the user has entered, in entry order; cBox draws pick from here, with
        /// repetition.
        /// </summary>
        List<string> listaCustom = new List<string>();
        /// <summary>
        /// This is true after a cBox draw. The next Add click then has bcg3 refill cBox with
        /// listaCustom in place of the drawn results.
        /// </summary>
        private bool randomizeCLicked;
        InputPrompt iPrompt;
        #endregion

        #region Construtor e funções de background

        

        
        public MainPage()
        {
            InitializeComponent();

            bcg.DoWork += bcg_DoWork;
            bcg.RunWorkerCompleted += bcg_RunWorkerCompleted;

            bcg2.DoWork += bcg2_DoWork;
            bcg2.RunWorkerCompleted += bcg2_RunWorkerCompleted;
            // bcg3 has no completed handler; its whole job is the single refill it posts.
            bcg3.DoWork += bcg3_DoWork;

            DataContext = App.ViewModel;
            this.Loaded += new RoutedEventHandler(MainPage_Loaded);
        }

        private void bcg3_DoWork(object sender, DoWorkEventArgs e)
        {
            // cBox may only be touched on the UI thread, so the refill is posted to the Dispatcher
            // and the worker returns at once.
            Dispatcher.BeginInvoke(delegate
            {
                cBox.Items.Clear();
                foreach (string s in listaCustom)
                {
                    cBox.Items.Add(s);
                }
            });
        }




        private void bcg2_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Dispatcher.BeginInvoke(delegate
            {
                // Turns the custom-list buttons back on only after the draw. RunWorkerAsync throws
                // while a worker is still busy, so they must stay off until then.
                random.IsEnabled = true;
                addItem.IsEnabled = true;
                removeSingle.IsEnabled = true;
            });
        }

        private void bcg2_DoWork(object sender, DoWorkEventArgs e)
        {
            Dispatcher.BeginInvoke(delegate
            {
                // Disabling these blocks a second bcg2 start and any list edits while the draw
                // runs.
                random.IsEnabled = false;
                addItem.IsEnabled = false;
                removeSingle.IsEnabled = false;
                cBox.Items.Clear();
            });
            // Draws 10 to 19 picks: Next(10) yields 0 to 9, and 10 is added.
            int count = rand.Next(10) + 10;
            for (int i = 0; i < count; i++)
            {
                // Each pick is posted to the UI thread, and the 200 ms sleep spaces the picks so
                // they appear one by one. The overload with no argument chooses the random string.
                Dispatcher.BeginInvoke(() => AddItem2());
                Thread.Sleep(200);
            }
            Dispatcher.BeginInvoke(delegate
            {
                // This is posted after all the picks, so item2 is by then the last pick and
                // becomes the selected result.
                cBox.SelectedItem = item2;
            });
        }


        private void bcg_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Dispatcher.BeginInvoke(delegate
            {
                randomizer.IsEnabled = true;
            });
        }

        private void bcg_DoWork(object sender, DoWorkEventArgs e)
        {
            Dispatcher.BeginInvoke(delegate
            {
                randomizer.IsEnabled = false;
                lb.Items.Clear();
            });
            // Draws 10 to 24 answers: Next(15) gives 0 to 14, and 10 is added.
            int count = rand.Next(15) + 10;
            for (int i = 0; i < count; i++)
            {
                Dispatcher.BeginInvoke(() => AddItem());
                Thread.Sleep(200);
            }
            Dispatcher.BeginInvoke(delegate
            {
                // Selecting the final entry marks it as the draw's answer.
                lb.SelectedItem = item;
            });
        }

        #endregion

        #region Carregar dados para os elementos ItemViewModel

        // Código a ser executado quando a página for carregada
        void MainPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Se os dados do aplicativo não tiverem sido carregados:
            if (!App.ViewModel.IsDataLoaded)
            {
                // Carrgar os dados de exemplo
                App.ViewModel.LoadData();
            }
        }

        #endregion


        //Serve para identificar e mandar as alterações da página principal
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (null != handler)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }



        private void mainPage_Loaded_1(object sender, RoutedEventArgs e)
        {
            // Both lists are cleared and laid out so that their templates, with the inner
            // ScrollViewer and ScrollBar, exist before the visual tree is searched.
            lb.Items.Clear();
            lb.UpdateLayout();
            cBox.Items.Clear();
            cBox.UpdateLayout();
            _scrollViewer = FindVisualChild<ScrollViewer>(lb);
            _scrolViewer2 = FindVisualChild<ScrollViewer>(cBox);

            var scrollBar = FindVisualChild<ScrollBar>(_scrollViewer);//Esses códigos são nativos do silverlight, pois é onde ocorre as alterações das posições de cada item do LIstbox.
            var scrollBar2 = FindVisualChild<ScrollBar>(_scrolViewer2);
            if (scrollBar != null)
            {
                // Manual scrolling is copied into the property. This keeps it in step with the
                // list's real position for the later animations to the bottom.
                scrollBar.ValueChanged += (s, args) => SetValue(ListBoxScrollOffsetProperty, args.NewValue);
            }
            if (scrollBar2 != null)
            {
                scrollBar2.ValueChanged += (s, args) => SetValue(ListBoxScrollOffsetProperty2, args.NewValue);
            }

        }
        /// <summary>
        /// Essa função serve para mudar o valor de offset do dependency property para algum valor dentro do eixo Y do Listbox
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnListBoxScrollOffsetChanged2(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Each animated value moves cBox's ScrollViewer. The callback is static and ignores d,
            // so it acts on the ScrollViewer stored by mainPage_Loaded_1.
            _scrolViewer2.ScrollToVerticalOffset((double)e.NewValue);
        }
        /// <summary>
        /// Essa função serve para mudar o valor de offset do dependency property para algum valor dentro do eixo Y do Listbox
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnListBoxScrollOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            _scrollViewer.ScrollToVerticalOffset((double)e.NewValue);
        }

        /// <summary>
        /// Setting this wrapper runs the change callback, which scrolls lb.
        /// </summary>
        public double ListBoxScrollOffset
        {
            get { return (double)GetValue(ListBoxScrollOffsetProperty); }
            set { SetValue(ListBoxScrollOffsetProperty, value); }
        }

        public double ListBoxScrollOffset2
        {
            get { return (double)GetValue(ListBoxScrollOffsetProperty2); }
            set { SetValue(ListBoxScrollOffsetProperty2, value); }
        }
        /// <summary>
        /// Essa função serve para procurar dentro da lista os itens (nesse caso, scrolViewer ou ScrolBar, elementos visuais do ListBox que teem o eixo Y de alteração. Com isso, pode ser usado pra alterar o valor do meu dependencyproperty)
        /// </summary>
        /// <typeparam name="childItem"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            // Depth-first search: each child is checked and then its own subtree, before the next
            // sibling. The first match in that order is returned, or null when there is none.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(obj); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                if (child != null && child is childItem)
                return (childItem)child;
                else
                {
                    childItem childOfChild = FindVisualChild<childItem>(child);
                    if (childOfChild != null)
                        return childOfChild;
                }
            }
            return null;
        }


        #region CLICKS

        #region Clicks/Funções da randomização padrão
        /// <summary>
        /// Essa função foi criada para executar apenas uma vez a inserção de um valor ao último valor da lista (serve para que na primeira inserção não haja a alteração de scroll do lado esquerdo dos resultados.
        /// </summary>
        private void AddItem()
        {
           
            // Each entry starts shifted left by the list's width, then TranslateX eases to 0 over
            // 1 second so it slides in. Next(2) gives 0 or 1, so yes and no are equally likely.
            ListBoxItem i = new ListBoxItem
            {
                Content = rand.Next(2) % 2 == 0 ? "yes" : "no",
                RenderTransform = new CompositeTransform { TranslateX = -lb.Width }
            };
            lb.Items.Add(i);
           // Layout must update so that ScrollableHeight counts the new entry before it is used as
           // the scroll target.
           lb.UpdateLayout();
            ArtefactAnimator.AddEase(i.RenderTransform, CompositeTransform.TranslateXProperty, 0, 1, AnimationTransitions.CubicEaseOut);// O 1 significa a duração da animação em Segundos.       
            // Eases the offset to ScrollableHeight, the largest vertical offset, over 0.8 s, so
            // the newest entry comes into view.
            ArtefactAnimator.AddEase(this, ListBoxScrollOffsetProperty, _scrollViewer.ScrollableHeight, 0.8, AnimationTransitions.CubicEaseOut);
            item = i;
        }


        /// <summary>
        /// Função para inserir o valor "yes" no valor para a randomização
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Starts a yes/no draw; bcg disables randomizer until the draw completes.
            bcg.RunWorkerAsync();
        }
        private void addItem_Click(object sender, RoutedEventArgs e)
        {
            // After a draw, cBox shows drawn picks. The flag makes bcg3 restore the typed list
            // before the new entry joins it.
            if (randomizeCLicked)
            {
                randomizeCLicked = false;
                bcg3.RunWorkerAsync();
            }
            iPrompt = new InputPrompt();
            iPrompt.Show();
            iPrompt.Completed += new EventHandler<PopUpEventArgs<string, PopUpResult>>(iPrompt_Completed);
        }
        private void iPrompt_Completed(object sender, PopUpEventArgs<string, PopUpResult> e)
        {
            // A cancelled prompt adds nothing. An OK result is stored in listaCustom and shown in
            // cBox.
            if (e.PopUpResult != PopUpResult.Ok) return;
                 listaCustom.Add(e.Result);
                AddItem2(e.Result);
        }

        private void AddItem2(string item)
        {
            // Adding an entry leaves cBox in its typed-list form, so the flag is reset. random is
            // enabled only once the list holds 2 or more strings: after the first entry Count is
            // 1, and it stays as it was.
            randomizeCLicked = false;
            removeSingle.IsEnabled = true;
            if (listaCustom.Count > 1) random.IsEnabled = true;
            ListBoxItem i = new ListBoxItem
            {
                Content = item,
                RenderTransform = new CompositeTransform { TranslateX = -cBox.Width }
            };
            cBox.Items.Add(i);
            cBox.UpdateLayout();

            ArtefactAnimator.AddEase(i.RenderTransform, CompositeTransform.TranslateXProperty, 0, 1, AnimationTransitions.CubicEaseOut);       
            ArtefactAnimator.AddEase(this, ListBoxScrollOffsetProperty2, _scrolViewer2.ScrollableHeight, 0.8, AnimationTransitions.CubicEaseOut);
            item2 = i;
        }

        /// <summary>
        /// Função para inserir o valor "selecionado pelo usuário" no valor para a randomização
        /// </summary>
        private void AddItem2()
        {
                // Picks with repetition from listaCustom. Next(Count) gives an index from 0 to
                // Count-1, e.g. 0 to 2 for three strings.
                ListBoxItem i = new ListBoxItem
                {
                    Content = listaCustom[rand.Next(listaCustom.Count)],
                    RenderTransform = new CompositeTransform { TranslateX = -cBox.Width }
                };
                cBox.Items.Add(i);
                cBox.UpdateLayout();

                ArtefactAnimator.AddEase(i.RenderTransform, CompositeTransform.TranslateXProperty, 0, 1, AnimationTransitions.CubicEaseOut);
                ArtefactAnimator.AddEase(this, ListBoxScrollOffsetProperty2, _scrolViewer2.ScrollableHeight, 0.8, AnimationTransitions.CubicEaseOut);
                item2 = i;
        }

        private void rand_Click(object sender, RoutedEventArgs e)
        {
            randomizeCLicked = true;
           // Setting the flag first tells the next Add click to restore the typed list in cBox.
           bcg2.RunWorkerAsync();
        }

        #endregion

        #region Clicks nativos e funções dos cliques criadas por mim (Como a função que limpa o que foi inserido na randomização do usuário);
        private void RoundButton_Click(object sender, RoutedEventArgs e)
        {

        }



        private void removeSingle_Click(object sender, RoutedEventArgs e)
        {
            // Empties both the shown entries and listaCustom. random and removeSingle stay
            // disabled until AddItem2 enables them again.
            random.IsEnabled = false;
            removeSingle.IsEnabled = false;
            randomizeCLicked = false;
            cBox.Items.Clear();
            cBox.UpdateLayout();
            listaCustom.Clear();
            cBox.Visibility = System.Windows.Visibility.Collapsed;
            cBox.Visibility = System.Windows.Visibility.Visible;
        }

        #endregion
        #endregion

    }
}
