/*
 * Results of KMLReader.readHeader; KMLR_NoError is a second name for OK with the same value 0.
 */
namespace Snippets
{
    public enum KMLReaderStatus
    {
        OK = 0,
        KMLR_NoError = OK,
        EndOfFile = 1,
        Error = 2
    }
}
