namespace CalvaNor;

public partial class AppShell : Shell
{
    public AppShell()
    {
        InitializeComponent();
    }
}
