/*
 * Reads 12-byte frames from a serial port in a loop and turns each frame into six scaled values.
 * Each set is printed and appended as one comma-separated line to a text file. Bytes 0–5 give
 * three signed readings, bytes 6–9 give two readings offset by the first frame, and bytes 10–11
 * give an unsigned value divided by ten.
 */
namespace proves {
    using System;
    using System.IO;
    using System.IO.Ports;

    class Program {
        static bool acabar = false;

        static void Main(string[] args) {
            byte[] buffer = new byte[12];
            string cadena = String.Empty;
            SerialPort serialPort1 = new SerialPort("COM1", 19200, Parity.None, 8, StopBits.One);
            serialPort1.Open();

            byte[] bufferLectura = new byte[12];
            double[] valors = new double[6];
            bool primera = true;
            double[] valorsZero = new double[2];
            while (!acabar) {
                cadena = String.Empty;
                // Reading one byte per call ensures each frame gets exactly 12 bytes, however the
                // data arrives.
                for (int i = 0; i < 12; i++) {
                    serialPort1.Read(buffer, 0, 1);
                    bufferLectura[i] = buffer[0];
                }
                for (int i = 0; i < 3; i++) {
                    byte byteH = bufferLectura[2 * i];
                    byte byteL = bufferLectura[2 * i + 1];
                    // Clearing the low two bits and then shifting right by two keeps a signed
                    // 14-bit value. For example, bytes 0xFF and 0xFC give -4, and -4 >> 2 = -1.
                    byteL = (byte)(byteL & 0xFC);
                    valors[i] = (complementA2(byteH, byteL) >> 2) * 0.00025 * 9.81;
                }

                valors[0] = (valors[0] + 0.06) * 9.81 / 9.95;
                valors[1] = (valors[1] + 0.03) * 9.81 / 9.97;
                valors[2] = (valors[2] - 0.55) * 9.81 / 10.05;

                for (int i = 3; i < 5; i++) {
                    valors[i] = (((bufferLectura[2 * i] << 8) + bufferLectura[2 * i + 1]) * 3.3 / 9.3184);
                    // Only the first frame records the zero offsets, so values 3 and 4 print as 0
                    // for that frame.
                    if (primera) {
                        valorsZero[i - 3] = valors[i];
                    }
                    valors[i] = valors[i] - valorsZero[i - 3];
                }
                primera = false;

                valors[5] = (((bufferLectura[10] << 8) + bufferLectura[11])*1.0/10.0);
             
                for (int i = 0; i < 6; i++) {
                    // Commas from the current culture's decimal separator are replaced with dots
                    // so they don't clash with the ", " field separator.
                    cadena += valors[i].ToString().Replace(',', '.');
                    if (i < 5) cadena += ", ";
                }
                Console.WriteLine("Valors finals: " + cadena);
                StreamWriter sw = new StreamWriter("d:\\USUARI\\dades.txt", true);
                sw.WriteLine(cadena);
                sw.Close();
            }
            serialPort1.Close();
        }

        /// <summary>
        /// Treats byteH as the high byte of a two's-complement short, assuming a little-endian
        /// machine where bytes[0] is read as the low byte.
        /// </summary>
        static short complementA2(byte byteH, byte byteL) {
            byte[] bytes = new byte[2];
            bytes[0] = byteL;
            bytes[1] = byteH;
            return BitConverter.ToInt16(bytes, 0);
        }

    }
}
