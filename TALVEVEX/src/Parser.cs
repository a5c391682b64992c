/*
 * Splits a byte stream into frames. It matches the two sync bytes, reads the payload length from
 * the fourth byte, and collects bytes until the header, payload and checksum are all present. A
 * partial frame carries over between Parse calls in buffer and synchPtr. Bytes that break the sync
 * are added to LostBytes and dropped, and returned frames have not had their checksums verified.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace TALVEVEX {
    public class Parser {

        List<byte> buffer;
        int synchPtr = 0;
        List<List<byte>> ret;

        const int PayloadLengthIDX=3;
        const int HeaderLength = 4;
        const int CheckSumLength = 2;

        public int SampleLength {
            get;
            private set;
        }
       
        public byte[] SynchBytes {
            get;
            private set;
        }

        public int LostBytes { get; private set; }


        public Parser() {
            SynchBytes = new byte[]{ Packet.SYNC_1, Packet.SYNC_2 };
            buffer = new List<byte> ();
        }

        public List<List<byte>> Parse(byte[] data) {
            ret = new List<List<byte>> ();

            foreach (byte b in data) {
                if (synchPtr == SynchBytes.Length) {
                    buffer.Add (b);
                    // The fourth byte holds the payload length, so a payload of 10 gives a
                    // SampleLength of 16.
                    if(buffer.Count()==PayloadLengthIDX+1)
                       SampleLength = b + HeaderLength + CheckSumLength;

                    if (buffer.Count () == SampleLength) SampleComplete ();
                }
                else if (b == SynchBytes[synchPtr]) {
                    buffer.Add (b);
                    synchPtr++;
                } else {
                    // The mismatched byte is dropped along with the partial sync, so it is never
                    // tried as the start of a new frame.
                    buffer.Add (b);
                    SampleError ();
                }
            }
            return ret;
        }

        void SampleError() {
            LostBytes += buffer.Count ();

            foreach (byte by in buffer)
                Console.Error.Write ("{0:X2}",by);

            buffer = new List<byte> ();
            synchPtr = 0;
        }

        void SampleComplete() {
            // The filled list goes to the result and a fresh one takes its place, so returned
            // frames are not changed by later input.
            ret.Add (buffer);
            buffer = new List<byte> ();
            synchPtr = 0;
        }

    }
}
