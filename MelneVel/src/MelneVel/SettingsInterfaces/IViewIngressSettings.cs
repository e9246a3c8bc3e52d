/*
 * Declares a contract with one read-write boolean, Ingress, for view settings.
 */
namespace MelneVel.SettingsInterfaces
{
    public interface IViewIngressSettings
    {
        bool Ingress { get; set; }
    }
}
