/*
 * Wraps a single call to XCT.Init in an internal class with one instance method.
 */
namespace Xamarin.CommunityToolkit.Initializer
{
    #nullable disable warnings
	using Xamarin.CommunityToolkit.Helpers;


    #nullable enable warnings
    internal sealed class XCTInitCaller
    {
        public void CallInit()
        {
            XCT.Init();
        }
    }
}
