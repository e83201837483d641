// Works around Mono's CreateUserWizard, which calls the membership provider after CreatingUser
// whatever the handler put in e.Cancel. The pages create the account themselves in CreatingUser,
// so this wizard stops there. Web.config maps <asp:CreateUserWizard> to it.
using System.Web.UI.WebControls;

public class PageCreateUserWizard : CreateUserWizard
{
    protected override void OnNextButtonClick(WizardNavigationEventArgs e)
    {
        if (ActiveStep != CreateUserStep)
        {
            base.OnNextButtonClick(e);
            return;
        }
        if (Page.IsValid)
            OnCreatingUser(new LoginCancelEventArgs());
        e.Cancel = true;
    }
}
