// Stand-in for the maker's updater program: the name of the argument file in %TEMP%.
namespace ACMApplicationUpdater.Model
{
    public class AppDataContext
    {
        public const string FILENAME = "UpdaterArguments.xml";
    }
}
