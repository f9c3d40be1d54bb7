// Stand-in for WPF's PresentationCore under Mono (tests only): the Visibility enum that the entities declare.
[assembly: System.Reflection.AssemblyVersion("4.0.0.0")]

namespace System.Windows
{
    public enum Visibility
    {
        Visible = 0,
        Hidden = 1,
        Collapsed = 2
    }
}
