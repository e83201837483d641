// Works around Mono's CreateUserWizard, which calls the membership provider after CreatingUser
// whatever the handler put in e.Cancel. This wizard stops there when the handler cancels, as
// ASP.NET does. Web.config maps <asp:CreateUserWizard> to it.
using System;
using System.Web.UI.WebControls;

public class PageCreateUserWizard : CreateUserWizard
{
    protected override void OnCreatingUser(LoginCancelEventArgs e)
    {
        base.OnCreatingUser(e);
        if (e.Cancel)
            throw new OperationCanceledException();
    }

    protected override void OnNextButtonClick(WizardNavigationEventArgs e)
    {
        try
        {
            base.OnNextButtonClick(e);
        }
        catch (OperationCanceledException)
        {
            e.Cancel = true;
        }
    }
}
