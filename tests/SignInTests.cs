using System.Linq;
using System.Windows.Forms;
using SolvaRex;
using Xunit;

public class SignInTests
{
    [Fact]
    public void A_remembered_user_signs_in_silently_and_a_refused_password_can_be_tried_again()
    {
        new TubeMgr();
        // A stored name and password make the next LoginForm(false) sign in without staying open,
        // so no LoginForm is left when the check runs.
        FileEncryptor.Write("login.dat", new[] { "bob", "bob-pass" });
        Common.OnUiThread(() => new LoginForm(false), forms => { Assert.Empty(forms.OfType<LoginForm>()); return true; });
        Assert.Equal("bob", ConfigManager.MainUsername);

        // Remembering only the name leaves one line in login.dat, so the next form opens with the
        // name filled in but still asks for a password.
        LoginForm.login("alice");
        Assert.Equal(new[] { "alice" }, FileEncryptor.Read("login.dat"));
        string refused = null;
        Common.OnUiThread(() => new LoginForm(false), forms =>
        {
            var form = forms.OfType<LoginForm>().FirstOrDefault();
            if (form == null) return false;
            Assert.Equal("alice", form.Controls["textBoxUsername"].Text);
            // The first pass sends a wrong password and records the refusal, and returning false
            // makes the check run again on the form still open. The second pass sends the right
            // password and ends.
            form.Controls["textBoxPassword"].Text = refused == null ? "wrong" : "alice-pass";
            ((CheckBox)form.Controls["checkBoxRemember"]).Checked = true;
            ((CheckBox)form.Controls["checkBoxSubscribe"]).Checked = true;
            ((Button)form.Controls["buttonSignIn"]).PerformClick();
            if (refused != null) return true;
            refused = form.Controls["labelMessage"].Text;
            return false;
        });
        Assert.Equal("Wrong user name or password. Please try again.", refused);
        Assert.Equal(new[] { "alice", "alice-pass" }, new[] { ConfigManager.MainUsername, ConfigManager.MainPassword });
        Assert.Equal(new[] { "alice", "alice-pass" }, FileEncryptor.Read("login.dat"));
        Assert.False(TubeMgr.SubscribeToSolvaRex("alice", "alice-pass"));
    }
}
