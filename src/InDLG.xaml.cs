/*
 * Modal text prompt: the constructor fills the title, question and starting text, and Answer reads
 * the box afterwards.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace HexGenSizer
{
    /// <summary>
    /// Interaction logic for InDLG.xaml
    /// </summary>
    public partial class InDLG : Window
    {
        public InDLG(string Title, string question, string defaultAnswer = "")
        {
            InitializeComponent();
            this.Title = Title;
            lblQuestion.Content = question;
            txtAnswer.Text = defaultAnswer;
        }

        private void btnDialogOk_Click(object sender, RoutedEventArgs e)
        {
            // Assigning DialogResult closes a window opened with ShowDialog, which then returns
            // true.
            this.DialogResult = true;
        }
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            // Selecting the default text before focusing lets the first keystroke replace it.
            txtAnswer.SelectAll();
            txtAnswer.Focus();
        }
        public string Answer
        {
            get { return txtAnswer.Text; }
        }
    }
}
