/*
 * Holds the tag-type choices: whether the element is generic, whether it refers to a situation,
 * and the situation number. The backing fields are static, so every instance reads and writes the
 * same values, and they persist from one dialog to the next. No change events are raised.
 */
using System.Windows;
using System.Windows.Controls;

namespace GLview3DPluginAddins
{
    /// <summary>
    /// Interaction logic for InsertElementTagType.xaml
    /// </summary>
    public partial class InsertElementTagType : UserControl
    {
        private static bool m_genericElement = false;

        public bool genericElement
        {
            get => m_genericElement;
            set { m_genericElement = value; }
        }

        /// <summary>
        /// An inverse view of the same flag: writing false here sets genericElement to true.
        /// </summary>
        public bool notGenericElement
        {
            get => !m_genericElement;
            set { m_genericElement = !value; }
        }
        private static bool m_refSituation = false;
        private static int m_situationNumber = 1;

        public bool refSituation
        {
            get => m_refSituation;
            set { m_refSituation = value; }
        }

        public int situationNumber
        {
            get => m_situationNumber;
            set { m_situationNumber = value; }
        }

        public InsertElementTagType()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
