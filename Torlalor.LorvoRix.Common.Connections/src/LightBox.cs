using System;
using System.IO;
using System.IO.Ports;

namespace Torlalor.LorvoRix.Common.Connections
{
    /// <summary>
    /// Each value maps to one three-byte command in LightBox.Write; adding a value without a case
    /// there makes Write return false.
    /// </summary>
    public enum LightBoxMessage
    {
        KeyOnDisable,
        KeyOnEnable,
        ReadyDisable,
        ReadyEnable,
        ProcessingDisable,
        ProcessingEnable,
        ProcessingFlashSlow,
        KeyOffDisable,
        KeyOffEnable,
        BeeperDisable,
        BeeperEnable,
        BeeperFast,
        BeeperMedium,
        BeeperSlow,
        BeeperOnce,
        Clear,
        Test
    }

    /// <summary>
    /// Drives the indicator box over a serial port; every command is ignored, returning false,
    /// until Open succeeds.
    /// </summary>
    public class LightBox
    {
        /// <summary>
        /// Flag that the port is open
        /// </summary>
        private bool m_PortOpen;

        /// <summary>
        /// LightBox Com port
        /// </summary>
        private SerialPort m_ComPort;

        /// <summary>
        /// If port is open, then return true
        /// </summary>
        public bool PortOpen
        {
            get { return m_PortOpen; }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public LightBox()
        {
            m_PortOpen = false;
        }

        /// <summary>
        /// Open the Light Box port.
        /// </summary>
        /// <param name="portName">Name of the COM port being opened</param>
        /// <returns>True if the port is open</returns>
        public bool Open(string portName)
        {
            try
            {
                // If the port is already open, return true
                if (m_PortOpen)
                {
                    // A second Open call keeps the existing port even when a different port name
                    // is passed.
                    return true;
                }

                // Create a new Serial Port instance
                m_ComPort = new SerialPort(portName, 9600);
                m_ComPort.Parity = Parity.None;
                m_ComPort.StopBits = StopBits.One;
                m_ComPort.DataBits = 8;
                // Reads give up after one second with a TimeoutException, which Test catches.
                m_ComPort.ReadTimeout = 1000;
                // Writes give up after one second with a TimeoutException, which Write does not
                // catch.
                m_ComPort.WriteTimeout = 1000;
                m_ComPort.ReadBufferSize = 512;
                m_ComPort.WriteBufferSize = 512;

                // Open the port
                m_ComPort.Open();

                // Clear the recieve and send buffers
                m_ComPort.DiscardInBuffer();
                // Drops any stale bytes so the first reply read by Test belongs to its own
                // request.
                m_ComPort.DiscardOutBuffer();

                // Set a flag that port is open
                m_PortOpen = true;
            }
            catch (IOException)
            {
                // Only IOException is turned into false; other failures, such as access denied or
                // an invalid port name, propagate to the caller.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Close the serial port if one exists.
        /// </summary>
        public void Close()
        {
            // Turn off all pattern lights and beeper.
            Write(LightBoxMessage.Clear);

            // If com port was opened, then close the com port.
            if (m_ComPort != null)
            {
                // Clear was already sent above, while the port was still open, so the box goes
                // dark before the port is released.
                m_ComPort.Close();
                m_ComPort = null;
            }
            m_PortOpen = false;
        }

        /// <summary>
        /// Write a message to the light box
        /// </summary>
        /// <param name="message">message</param>
        /// <returns>True if message was written out</returns>
        public bool Write(LightBoxMessage message)
        {
            // With no open port nothing is sent, which lets the state helpers run safely before
            // Open.
            if (!m_PortOpen)
            {
                return false;
            }

            byte[] txData;
            switch (message)
            {
                case LightBoxMessage.KeyOnDisable:
                    // Every command has the form 0xAC, target, value; the second byte selects the
                    // light or beeper and the third its state.
                    txData = new byte[] { 0xAC, 0x0A, 0x00 };
                    break;
                case LightBoxMessage.KeyOnEnable:
                    txData = new byte[] { 0xAC, 0x0A, 0x01 };
                    break;
                case LightBoxMessage.ReadyDisable:
                    txData = new byte[] { 0xAC, 0x0B, 0x00 };
                    break;
                case LightBoxMessage.ReadyEnable:
                    txData = new byte[] { 0xAC, 0x0B, 0x01 };
                    break;
                case LightBoxMessage.ProcessingDisable:
                    txData = new byte[] { 0xAC, 0x0C, 0x00 };
                    break;
                case LightBoxMessage.ProcessingEnable:
                    txData = new byte[] { 0xAC, 0x0C, 0x01 };
                    break;
                case LightBoxMessage.ProcessingFlashSlow:
                    txData = new byte[] { 0xAC, 0x0C, 0x09 };
                    break;
                case LightBoxMessage.KeyOffDisable:
                    txData = new byte[] { 0xAC, 0x0D, 0x00 };
                    break;
                case LightBoxMessage.KeyOffEnable:
                    txData = new byte[] { 0xAC, 0x0D, 0x01 };
                    break;
                case LightBoxMessage.BeeperDisable:
                    txData = new byte[] { 0xAC, 0x0E, 0x00 };
                    break;
                case LightBoxMessage.BeeperEnable:
                    txData = new byte[] { 0xAC, 0x0E, 0x01 };
                    break;
                case LightBoxMessage.BeeperFast:
                    txData = new byte[] { 0xAC, 0x0E, 0x03 };
                    break;
                case LightBoxMessage.BeeperMedium:
                    txData = new byte[] { 0xAC, 0x0E, 0x05 };
                    break;
                case LightBoxMessage.BeeperSlow:
                    txData = new byte[] { 0xAC, 0x0E, 0x09 };
                    break;
                case LightBoxMessage.BeeperOnce:
                    txData = new byte[] { 0xAC, 0x0E, 0x0C };
                    break;
                case LightBoxMessage.Clear:
                    txData = new byte[] { 0xAC, 0x0F, 0x00 };
                    break;
                case LightBoxMessage.Test:
                    txData = new byte[] { 0xAC, 0x0F, 0x01 };
                    break;
                default:
                    return false;
            }

            // Write out the pattern triplet 3 times.
            for (int retryCount = 0; retryCount < 3; ++retryCount)
            {
                // Each triplet is sent three times, nine bytes per call, so a single lost byte
                // does not leave a light in the wrong state.
                m_ComPort.Write(txData, 0, 3);
            }
            return true;
        }

        private int Read(ref byte[] buffer, int bufferSize)
        {
            // A single Read returns whatever bytes have arrived so far, which can be fewer than a
            // full reply.
            return m_ComPort.Read(buffer, 0, bufferSize);
        }

        /// <summary>
        /// User message for ready state.
        /// </summary>
        public void Ready()
        {
            // Order matters: the beep and the other lights change before Ready lights, so Ready is
            // the last state shown.
            Write(LightBoxMessage.BeeperOnce);
            Write(LightBoxMessage.ProcessingDisable);
            Write(LightBoxMessage.KeyOffDisable);
            Write(LightBoxMessage.ReadyEnable);
        }

        /// <summary>
        /// User message for processing state.
        /// </summary>
        public void Processing()
        {
            Write(LightBoxMessage.ReadyDisable);
            Write(LightBoxMessage.KeyOffDisable);
            Write(LightBoxMessage.ProcessingEnable);
        }

        /// <summary>
        /// User message that diagnostics has been completed.
        /// </summary>
        public void Done()
        {
            Write(LightBoxMessage.ReadyDisable);
            Write(LightBoxMessage.ProcessingDisable);
            Write(LightBoxMessage.KeyOffEnable);
        }

        /// <summary>
        /// Turn off all lights and beeper.
        /// </summary>
        public void StopAll()
        {
            Write(LightBoxMessage.Clear);
        }

        /// <summary>
        /// User message for key off state.
        /// </summary>
        public void KeyOffMessage()
        {
            // The beeper follows only when the light command was sent, meaning the port is open.
            if (Write(LightBoxMessage.KeyOffEnable))
            {
                Write(LightBoxMessage.BeeperSlow);
            }
        }

        /// <summary>
        /// User message for key on state.
        /// </summary>
        public void KeyOnMessage()
        {
            if (Write(LightBoxMessage.KeyOnEnable))
            {
                Write(LightBoxMessage.BeeperSlow);
            }
        }

        /// <summary>
        /// Sends the test command and expects the three-byte reply 0xAC, 0x10, 0x00; any other
        /// content, or no reply in time, gives false.
        /// </summary>
        public bool Test()
        {
            byte[] rxData = new byte[10];
            if (Write(LightBoxMessage.Test))
            {
                // Gather at least three bytes; a missing reply ends in a read timeout.
                byte[] chunk = new byte[rxData.Length];
                int received = 0;
                try
                {
                    while (received < 3)
                    {
                        int count = Read(ref chunk, chunk.Length - received);
                        Array.Copy(chunk, 0, rxData, received, count);
                        received += count;
                    }
                }
                catch (System.TimeoutException)
                {
                    return false;
                }
                if (rxData[0] == 0xAC && rxData[1] == 0x10 && rxData[2] == 0x00)
                {
                    return true;
                }
            }
            return false;
        }
    }

}
