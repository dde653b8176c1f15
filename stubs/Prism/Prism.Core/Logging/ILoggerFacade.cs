// Stand-in for Prism (Prism.Core, Prism.Logging): not the real library; the logging facade, here so that the namespace the files import exists.
namespace Prism.Logging
{
    public enum Category
    {
        Debug,
        Exception,
        Info,
        Warn,
    }

    public enum Priority
    {
        None,
        High,
        Medium,
        Low,
    }

    public interface ILoggerFacade
    {
        void Log(string message, Category category, Priority priority);
    }
}
