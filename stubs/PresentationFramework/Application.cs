// Stand-in of WPF's PresentationFramework (Mono has none): the Visual Studio framework's
// ThreadHelper asks for Application.Current, which is null here, as outside a WPF program.
// Not a part of the product.
namespace System.Windows
{
    public class Application : System.Windows.Threading.DispatcherObject
    {
        public static Application Current
        {
            get { return null; }
        }
    }
}
