// Stand-in for the maker's updater program: what the main program hands the updater, written to
// %TEMP% with XmlSerializer.
namespace ACMApplicationUpdater.Model
{
    public class UpdaterArguments
    {
        /// <summary>The downloaded installer.</summary>
        public string ExecutablePath { get; set; }

        /// <summary>The installer's command line.</summary>
        public string CommandLineArguments { get; set; }

        /// <summary>The main program, resolved against the updater's folder when relative.</summary>
        public string MainApplicationExecutablePath { get; set; }
    }
}
