using System;
using System.Linq;
using System.Windows.Forms;
using LanguageSelector;
using Xunit;

namespace Dispatcher.Tests.AppLauncher
{
    public class LanguageSelectorTests
    {
        [Fact]
        public void WindowReturnsTheChosenLanguageCode()
        {
            using (frmLanguageSelector form = new frmLanguageSelector(AppDomain.CurrentDomain.BaseDirectory))
            {
                // ShowDialog blocks until the form closes, so the choice is made from Shown. The
                // second entry is expected to give code 3084.
                form.Shown += (sender, e) =>
                {
                    form.Controls.OfType<ComboBox>().Single().SelectedIndex = 1;
                    form.Controls.OfType<Button>().Single(button => button.DialogResult == DialogResult.OK).PerformClick();
                };
                Assert.Equal(DialogResult.OK, form.ShowDialog());
                Assert.Equal("3084", form.LanguageCode);
                Assert.Equal("Dispatch Console", form.Text);
            }
        }
    }
}
