/// <summary>
/// The namespace UIStartPanel imports; the app's base classes (UIBase, AppPanel) are global.
/// </summary>
namespace AppBase
{
}
