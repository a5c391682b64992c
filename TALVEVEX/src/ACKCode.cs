/*
 * Names the status values read from a reply's ACK byte; zero means success.
 */
namespace TALVEVEX {
    public enum ACKCode:int { OK=0,ChecksumError,UnknownStructure,UnknownField,InvalidParameter}
}
