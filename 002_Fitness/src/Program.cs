using Fitness.Views;
using Tizen.NUI;

namespace Fitness
{
    /// <summary>
    /// The fitness program: it opens on the main screen.
    /// </summary>
    internal class Program : NUIApplication
    {
        protected override void OnCreate()
        {
            base.OnCreate();
            Window.Instance.GetDefaultNavigator().Push(new MainView());
        }

        static void Main(string[] args)
        {
            new Program().Run(args);
        }
    }
}
