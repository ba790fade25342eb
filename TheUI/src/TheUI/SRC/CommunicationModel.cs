/*
 * Connects to a BLE device and runs a background loop that takes communication requests from a
 * locked queue one at a time and performs the matching protocol exchange. Callers enqueue CommMode
 * values, with Start seeding CONNECT, and stage a command with SettingCmd before modes that send
 * it. The loop calls ComProcess about every 20 ms until Stop cancels it. Each exchange selects a
 * protocol type on the adapter, sends a command, blocks on the asynchronous reply and returns its
 * length, 1 for an acknowledgement, or -1 on failure or exception. BindDataModel must run before
 * the modes that unpack replies into the data model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Bluetooth;
using SyviTec.Communication.BLE;
using SyviTec.Communication.BLE.AndroidBLE;

using CaldaRel.Data;
using CommonLib.CaldaRel.Enum.Communication;

namespace TheUI.SRC
{
    public class CommunicationModel
    {
        /// <summary>
        /// Activity handed to the BLE adapter's constructor; nothing else in this class reads it.
        /// </summary>
        Android.App.Activity mActivity;

        /// <summary>
        /// ComModule Thread
        /// </summary>
        Task mComTask;
        /// <summary>
        /// Replaced on each Start because a cancelled source cannot be reset; Stop cancels
        /// whichever source is current, and the loop polls it between requests.
        /// </summary>
        CancellationTokenSource mCts = new CancellationTokenSource();
        
        /// <summary>
        /// Bluetooth Low Energy Adapter (Central)
        /// </summary>
        public BLEWrapper mBLECentral;
        /// <summary>
        /// Starts empty and is replaced by a non-empty constructor argument or by BindBLEDevice.
        /// </summary>
        public string mTargetBLEMacAddr = "";

        byte[] lvIdCmd = new byte[1];
        /// <summary>
        /// Command staged by SettingCmd and sent by the LV, SETTING, INFO and READ_WRITE_MEMORY
        /// modes; it stays until the next SettingCmd, so the same bytes are resent if a mode is
        /// queued twice.
        /// </summary>
        private byte[] mCmdBuffer;

        /// <summary>
        /// ComMessage messagequeue
        /// </summary>
        Queue<CommMode> messageQueue = new Queue<CommMode>();
        
        /// <summary>
        /// Set by BindDataModel; modes that unpack or collect data dereference it, so an unbound
        /// model makes them throw, and the catch in ComProcess turns that into -1.
        /// </summary>
        DataModel mDataModel;

        /// <summary>
        /// Static, so the flag is shared by every instance; COMMUNICATION_INIT clears it and a
        /// completed ID-list read sets it, which limits the LV ID read to once per init.
        /// </summary>
        private static bool IsAlreadGetLvIDs = false;

        //SendAndReceive
        private int recvLen = 0;
        private byte[] resultVal = null;
        /// <summary>
        /// Block count from the first LV ID reply; if that reply fails, the value from the previous
        /// read is reused for the loop.
        /// </summary>
        private int lvIdCount = 0;
        private byte[] sendCmd = null;
        private byte[] recvCmd = null;
        /// <summary>
        /// One list instance, cleared and refilled on each DTC read and assigned to the DTC
        /// fragment each time.
        /// </summary>
        private List<DtcData> dtcList = new List<DtcData>();
        /// <summary>
        /// Log block count from the first log reply; kept from the previous read when that reply
        /// fails.
        /// </summary>
        private int logBlockCount = 0;
        
        /// <summary>
        /// Send Init Command
        /// </summary>
        public bool IsSendInitCommand = false;
        
        /// <summary>
        /// Creates the adapter at once, so the null checks in the members below guard only against
        /// later changes to the public field; a null or empty address leaves the target as an empty
        /// string.
        /// </summary>
        public CommunicationModel(Android.App.Activity activity, string deviceName, string TargetBLEMacAddr)
        {
            mActivity = activity;
            mBLECentral = new BLEWrapper(mActivity, deviceName);
            if (TargetBLEMacAddr != null && !TargetBLEMacAddr.Equals(""))
            {
                mTargetBLEMacAddr = TargetBLEMacAddr;
            }
        }

        /// <summary>
        /// Returns false both when the adapter is missing and when the gesture read yields null;
        /// otherwise it returns the value read.
        /// </summary>
        public bool ReadGestureValue()
        {
            if (mBLECentral == null)
            {
                return false;
            }

            System.Nullable<bool> result = mBLECentral.ReadGestureCharacteristic();
            
            if (result == null)
            {
                return false;
            }

            return (bool)result;


        }

        /// <summary>
        /// Registers the data model's unpackers, memory value holder and device info with the
        /// adapter so it can decode incoming replies into them, and keeps the model for the modes
        /// that write to it directly.
        /// </summary>
        public void BindDataModel(DataModel dataModel)
        {
            mDataModel = dataModel;
            mBLECentral.BindLVUnpacker(dataModel.VdiUnpacker);

            mBLECentral.BindDtcUnpacker(dataModel.DtcUnpacker);
            mBLECentral.BindRALVAZAReadWriteMemoryValue(dataModel.RALVAZAReadWriteMemoryValue);

            mBLECentral.BindBleDeviceInfo(dataModel.BleDeviceInfo);
        }

        /// <summary>
        /// Overwrites the target address without any check, so an empty or null address is stored
        /// as given.
        /// </summary>
        public void BindBLEDevice(string BleMacAddr)
        {
            mTargetBLEMacAddr = BleMacAddr;
        }

        /// <summary>
        /// Start Communication Thread
        /// </summary>
        public void Start()
        {
            // Only one loop runs at a time; mComTask goes back to null only when the loop sees
            // cancellation, so Start right after Stop does nothing until the old loop has exited.
            if (mComTask == null)
            {
                mCts = new CancellationTokenSource();
                // CONNECT is queued before the task starts, so the loop's first request is the
                // connection attempt.
                SetMessageQueue(CommMode.CONNECT);

                mComTask = Task.Run(() => {
                    while (true)
                    {
                        if (mCts.IsCancellationRequested)
                        {
                            // Pending requests are discarded so a later Start begins with only its
                            // own CONNECT.
                            ClearMessageQueue();
                            mComTask = null;

                            // Throws OperationCanceledException for the same token passed to
                            // Task.Run, which ends the task in the Canceled state.
                            mCts.Token.ThrowIfCancellationRequested();

                            return;
                        } else
                        {
                            ComProcess();
                        }

                        // Handles at most one request per iteration; the pause sets the polling
                        // rate when the queue is empty and the spacing between requests when it is
                        // not.
                        Thread.Sleep(20);
                    }

                }, mCts.Token);
            }
        }

        /// <summary>
        /// Only requests cancellation; the loop notices at its next iteration, after the running
        /// exchange returns, and that exchange may be blocked waiting for a reply.
        /// </summary>
        public void Stop()
        {
            mCts.Cancel();
        }

        /// <summary>
        /// Starts scanning directly on the caller's thread instead of going through the queue like
        /// CommMode.SCAN does.
        /// </summary>
        public void StartScan()
        {
            if (mBLECentral == null)
            {
                return;
            }

            mBLECentral.StartScanning();
        }        
        
        public void StopScan()
        {
            if (mBLECentral == null)
            {
                return;
            }
            
            mBLECentral.StopScanning();
        }

        /// <summary>
        /// Appends at the tail under the queue lock, so duplicates are allowed; returns false only
        /// when the queue is null.
        /// </summary>
        public bool SetMessageQueue(CommMode msg)
        {
            if (messageQueue == null)
            {
                return false;
            }

            lock (messageQueue)
            {
                messageQueue.Enqueue(msg);
            }

            return true;
        }
        
        public bool InsertMessageQueueToFirst(CommMode msg)
        {
            return InsertMessageQueueAtPosition(msg, 0);
        }

        /// <summary>
        /// Queue&lt;T&gt; has no insert, so the queue is copied to an array, cleared and refilled
        /// with msg placed before the element at position; for example [A, B, C] with position 1
        /// becomes [A, msg, B, C], and position 0 makes msg the next request taken. An empty queue
        /// or a position past the count returns false and leaves the queue unchanged.
        /// </summary>
        public bool InsertMessageQueueAtPosition(CommMode msg, int position)
        {
            try
            {
                lock (messageQueue)
                {
                    CommMode[] cmds = messageQueue.ToArray();
                    if (cmds == null)
                    {
                        return false;
                    }

                    int queueCount = cmds.Length;
                    if (queueCount == 0 || position > queueCount)
                    {
                        return false;
                    }

                    messageQueue.Clear();
                    for (int i = 0; i < queueCount; i++)
                    {
                        if (i == position)
                        {
                            messageQueue.Enqueue(msg);
                        }

                        messageQueue.Enqueue(cmds[i]);
                    }

                    return true;
                }
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Lets callers check for a pending request of the same mode before queueing it again.
        /// </summary>
        public bool MessageIsExist(CommMode msg)
        {
            if (messageQueue == null)
            {
                return false;
            }

            lock (messageQueue)
            {
                return messageQueue.Contains(msg);
            }
        }

        public void ClearMessageQueue()
        {
            if (messageQueue == null)
            {
                return;
            }

            lock (messageQueue)
            {
                messageQueue.Clear();
            }
        }

        /// <summary>
        /// Requires both an existing GATT handle and the adapter's own connected flag.
        /// </summary>
        public bool IsConnected
        {
            get
            {
                if (mBLECentral == null)
                {
                    return false;
                }

                if (mBLECentral.GetBluetoothGatt() == null)
                {
                    return false;
                }
                
                return mBLECentral.IsConnected;
            }
        }

        /// <summary>
        /// -1 signals a missing adapter; otherwise the adapter's state value is returned unchanged.
        /// </summary>
        public int ConnectionState
        {
            get
            {
                if (mBLECentral == null)
                {
                    return -1;
                }

                return mBLECentral.ConnectionState;
            }
        }

        /// <summary>
        /// Stores a copy, so the caller can reuse or change its array without changing what is sent
        /// later.
        /// </summary>
        public void SettingCmd(byte[] cmd)
        {
            mCmdBuffer = (byte[])cmd.Clone();
        }

        /// <summary>
        /// These properties return the adapter's most recent reply buffers for each protocol, or
        /// null when there is no adapter.
        /// </summary>
        public byte[] InfoValue
        {
            get
            {
                if (mBLECentral == null)
                {
                    return null;
                }

                return mBLECentral.GetInfoValue();
            }
        }

        public byte[] LvDataValue
        {
            get
            {
                if (mBLECentral == null)
                {
                    return null;
                }

                return mBLECentral.GetLvDataValue();
            }
        }

        public byte[] LvDataItemValue
        {
            get
            {
                if (mBLECentral == null)
                {
                    return null;
                }

                return mBLECentral.GetLvIdValue();
            }
        }

        public int LvDataItemCount
        {
            get
            {
                if (mBLECentral == null)
                {
                    return 0;
                }

                return mBLECentral.GetLvIdCount();
            }
        }

        public byte[] LogValue
        {
            get
            {
                if (mBLECentral == null)
                {
                    return null;
                }

                return mBLECentral.GetLogValue();
            }
        }

        public byte[] ReadWriteMemoryValue
        {
            get
            {
                if (mBLECentral == null)
                {
                    return null;
                }

                return mBLECentral.GetRWMemoryValue();
            }
        }

        public byte[] DtvValue
        {
            get
            {
                return mBLECentral.GetDTCValue();
            }
        }

        public int DtcCount
        {
            get
            {
                return mBLECentral.GetDTCBlocksCount();
            }
        }

        /// <summary>
        /// Communication Process
        /// </summary>
        public int ComProcess()
        {
            try
            {
                // Reset first so an empty queue makes this call return 0.
                recvLen = 0;


                bool hasMessage;
                CommMode msg;
                lock (messageQueue)
                {
                    // Only the dequeue is under the lock; the exchange runs outside it, so other
                    // threads can keep queueing while a reply is awaited.
                    hasMessage = messageQueue.TryDequeue(out msg);
                }

                if (hasMessage)
                {
                    recvLen = ComProcess(msg);
                }

                return recvLen;
            }
            catch (Exception e)
            {
                // Any exception yields -1, and the background loop keeps running.
                return -1;
            }
        }

        /// <summary>
        /// Result codes are a positive reply length on success, 1 for modes that only acknowledge,
        /// -1 on failure or exception, and 0 for modes that break out of the switch.
        /// </summary>
        public int ComProcess(CommMode msg)
        {
            try
            {
                recvLen = 0;

                switch (msg)
                {
                    case CommMode.BLE_INIT:
                        // Blocking on Result holds the loop thread until initialisation finishes.
                        if (mBLECentral.InitAsync().Result == true)
                        {
                            return 1;
                        }

                        return -1;
                    case CommMode.SCAN:
                        mBLECentral.StartScanning();
                        break;
                    case CommMode.STOP_SCAN:
                        mBLECentral.StopScanning();
                        break;
                    case CommMode.CONNECT:
                        // An existing connection also returns -1, so -1 here does not always mean
                        // the connection was lost.
                        if (mBLECentral != null && !mBLECentral.IsConnected)
                        {
                            if (mBLECentral.Connect())
                            {
                                return 1;
                            }

                            return -1;
                        }
                        return -1;
                    case CommMode.DISCONNECT:
                        mBLECentral.Disconnect();
                        break;
                    case CommMode.COMMUNICATION_INIT:
                        
                        if (mBLECentral.IsConnected)
                        {
                            // Clears the ID-list flag and rewinds the LV ID and DTC block indices
                            // to 0 so the next reads begin from the block that reports the count.
                            IsAlreadGetLvIDs = false;
                            VdiCommand.GetDMItemMultiBlockIdCmd[0] = 0x00;
                            VdiCommand.GetDtcItemMultiBlockIdCmd[0] = 0x00;
                            // The protocol type is selected before every send so the adapter knows
                            // how to interpret the reply.
                            mBLECentral.Setting(ProtocolType.SETTING);

                            resultVal = mBLECentral.SendAndReadDataAsync(VdiCommand.InitCmd).Result;
                            recvLen = (resultVal == null ? -1 : resultVal.Length);

                            if (recvLen > 0)
                            {
                                // Set only here; a failed test-present write clears it again.
                                IsSendInitCommand = true;
                                return recvLen;
                            }
                        }
                        
                        return -1;
                    case CommMode.COMMUNICATION_RESET_MEMORY:
                        if (mBLECentral.IsConnected)
                        {
                            mBLECentral.Setting(ProtocolType.SETTING);
                            resultVal = mBLECentral.SendAndReadDataAsync(VdiCommand.eraseMemoryCmd).Result;
                            recvLen = (resultVal == null ? -1 : resultVal.Length);
                            if (recvLen > 0)
                            {
                                return recvLen;
                            }
                        }

                        return -1;
                    case CommMode.COMMUNICATION_ACT_VALVE:
                        {
                            // The valve number is read from the state machine's data model rather
                            // than mDataModel; 0 means no valve is selected and the mode returns
                            // -1 without sending.
                            int valveNum = StateMachine.DataModel.ValveValue;
                            if (valveNum != 0)
                            {
                                mBLECentral.Setting(ProtocolType.SETTING);
                                // Byte 2 of the shared command carries the valve number, and the
                                // cast keeps only the low byte, so 300 is sent as 44.
                                VdiCommand.ActValveControlCmd[2] = (byte)valveNum;
                                resultVal = mBLECentral.SendAndReadDataAsync(VdiCommand.ActValveControlCmd).Result;
                                recvLen = (resultVal == null ? -1 : resultVal.Length);
                                if (recvLen > 0)
                                {
                                    // Success needs both a reply and a setting result of true;
                                    // null counts as failure.
                                    System.Nullable<bool> result = mBLECentral.GetSettingResult();
                                    if (result == true)
                                    {
                                        // The valve byte is cleared only on confirmed success;
                                        // after a failure the shared command keeps the last valve
                                        // number.
                                        VdiCommand.ActValveControlCmd[2] = 0x00;
                                        return recvLen;
                                    }
                                    else
                                    {
                                        return -1;
                                    }
                                }
                            }

                            return -1;
                        }
                    // The request with block index 0 returns the number of ID blocks, and then
                    // blocks 1 to that count are requested by incrementing byte 0 of the shared
                    // command; for a count of 3 the indices sent are 1, 2 and 3.
                    case CommMode.COMMUNICATION_LV_ID:        //get id list
                        if (IsAlreadGetLvIDs == false)
                        {
                            mBLECentral.Setting(ProtocolType.DATA_MONITOR_ITEM);
                            resultVal = mBLECentral.SendAndReadDataAsync(VdiCommand.GetDMItemMultiBlockIdCmd).Result;

                            recvLen = (resultVal == null ? -1 : resultVal.Length);
                            if (recvLen > 0)
                            {
                                lvIdCount = mBLECentral.GetLvIdCount();
                            }

                            for (int i = 0; i < lvIdCount; i++)
                            {
                                VdiCommand.GetDMItemMultiBlockIdCmd[0]++;

                                resultVal = mBLECentral.SendAndReadDataAsync(VdiCommand.GetDMItemMultiBlockIdCmd).Result;
                                recvLen = (resultVal == null ? -1 : resultVal.Length);
                                if (recvLen > 0)
                                {
                                    // Each block's IDs are added to the data model's supported
                                    // list as they arrive.
                                    mDataModel.CollectSupportedEcuLvIds(mBLECentral.GetLvIdValue());
                                }
                                else
                                {
                                    if (mBLECentral.IsConnected == false)
                                    {
                                        return -1;
                                    }
                                    // A failed block is retried with the same index while the link
                                    // is up; losing the link returns -1 and leaves the flag clear
                                    // so the read can be queued again.
                                    VdiCommand.GetDMItemMultiBlockIdCmd[0]--;
                                    i--;
                                }
                            }

                            // Later LV ID requests return -1 until COMMUNICATION_INIT clears the
                            // flag; the result is the length of the last block's reply.
                            IsAlreadGetLvIDs = true;
                            return recvLen;
                        }

                        return -1;
                    case CommMode.GET_LVIDS_READ_CMD:
                        // Enables notifications on the custom read characteristic instead of
                        // sending a command.
                        if (mBLECentral.SetNotifyCh(LorbefenUuid.CUSTOM_READ_UUID, true))
                        {
                            return 1;
                        }

                        return -1;
                    case CommMode.COMMUNICATION_LV:
                        // The data model records which IDs were selected from the staged command
                        // before it is sent, and a clone is sent so the staged buffer stays as it
                        // was.
                        mDataModel.SettingSelectedLvIds(mCmdBuffer);
                        mBLECentral.Setting(ProtocolType.DATA_MONITOR);
                        resultVal = mBLECentral.SendAndReadDataAsync((byte[])mCmdBuffer.Clone()).Result;

                        recvLen = (resultVal == null ? -1 : resultVal.Length);
                        if (recvLen > 0)
                        {
                            return recvLen;
                        }
                        return -1;
                    case CommMode.COMMUNICATION_READ_LV_VALUE:
                        {
                            // Unpacks whatever LV data the adapter last holds, without sending a
                            // request.
                            byte[] recvLvData = mBLECentral.GetLvDataValue();
                            mDataModel.UnpackLvDatas(recvLvData);

                            // Re-queues itself at the tail so reading repeats on every loop pass,
                            // interleaved with other queued requests, until the queue is cleared,
                            // for example by Stop.
                            SetMessageQueue(CommMode.COMMUNICATION_READ_LV_VALUE);
                        }
                        break;
                    case CommMode.COMMUNICATION_LV_STOP:
                        // Displayed LV data is cleared before the stop command, and the mode
                        // returns 1 even with no reply, so stopping is reported as done either
                        // way.
                        mDataModel.ClearLvDatas();

                        mBLECentral.Setting(ProtocolType.DATA_MONITOR);
                        resultVal = mBLECentral.SendAndReadDataAsync(VdiCommand.StopLVCmd).Result;
                        recvLen = (resultVal == null ? -1 : resultVal.Length);
                        if (recvLen > 0)
                        {
                            return recvLen;
                        }
                        return 1;
                    case CommMode.COMMUNICATION_DTC:
                        mBLECentral.Setting(ProtocolType.SETTING);
                        resultVal = mBLECentral.SendAndReadDataAsync(VdiCommand.DtcSettingCmd).Result;
                        recvLen = (resultVal == null ? -1 : resultVal.Length);
                        if (recvLen <= 0)
                        {
                            return -1;
                        }

                        // The DTC read goes on only when the first byte of the adapter's setting
                        // reply is 0x01.
                        if (mBLECentral.GetSettingValue()[0] != 0x01)
                        {
                            return -1;
                        }

                        mBLECentral.Setting(ProtocolType.DTC);

                        int dtcBlockCount;
                        // The count request is repeated while the adapter reports 255 blocks; it
                        // is sent with the current index byte, which INIT and the end of each DTC
                        // read set to 0.
                        do
                        {
                            resultVal = mBLECentral.SendAndReadDataAsync(VdiCommand.GetDtcItemMultiBlockIdCmd).Result;
                            recvLen = (resultVal == null ? -1 : resultVal.Length);
                            if (recvLen <= 0)
                            {
                                return -1;
                            }

                            dtcBlockCount = mBLECentral.GetDTCBlocksCount();
                        } while (dtcBlockCount == 255);

                        // Previous DTC values are dropped before the blocks are requested.
                        mDataModel.ClearDtcValues();
                        for (int i = 1; i <= dtcBlockCount; i++)
                        {
                            if (dtcBlockCount == 255)
                            {
                                i--;
                                if (i <= 1)
                                {
                                    i = 1;
                                }
                            }
                            // Blocks 1 to the count are requested by writing the index into byte
                            // 0; a failed block is retried with the same index while the link is
                            // up.
                            VdiCommand.GetDtcItemMultiBlockIdCmd[0] = (byte)i;

                            resultVal = mBLECentral.SendAndReadDataAsync(VdiCommand.GetDtcItemMultiBlockIdCmd).Result;
                            recvLen = (resultVal == null ? -1 : resultVal.Length);

                            if (recvLen <= 0)
                            {
                                if (mBLECentral.IsConnected == false)
                                {
                                    return -1;
                                }
                                i--;
                            }
                        }

                        // Rewinds the index so the next DTC read starts with the count request on
                        // block 0.
                        VdiCommand.GetDtcItemMultiBlockIdCmd[0] = 0x00;

                        // The values are read from the state machine's data model, not from
                        // mDataModel.
                        DtcData[] dtcArray = StateMachine.DataModel.DtcValues;

                        // The fragment is looked up by key in the UI model's table; a null entry
                        // skips the display update, but the mode still returns 1.
                        DTCFragment displayAvaliableDtcValue = (DTCFragment)StateMachine.UIModel.FragmentTable["dtcFragment"];
                        if (displayAvaliableDtcValue != null)
                        {
                            dtcList.Clear();
                            if (dtcArray != null)
                            {
                                foreach (var dtc in dtcArray)
                                {
                                    dtcList.Add(dtc);
                                }

                                displayAvaliableDtcValue.Value = dtcList;
                            } else
                            {
                                // A null DTC array is shown as a single placeholder entry instead
                                // of an empty list.
                                DtcData dummy = new DtcData();
                                dummy.DtcCodeForDisplay = "No DTC";
                                dummy.DtcHexNumber = 0x00;
                                dummy.DtcName = "No Trouble Code.";

                                dtcList.Add(dummy);
                                displayAvaliableDtcValue.Value = dtcList;
                            }
                        }

                        return 1;
                    case CommMode.COMMUNICATION_SETTING:
                        mBLECentral.Setting(ProtocolType.SETTING);
                        // Sends the staged buffer itself rather than a clone.
                        resultVal = mBLECentral.SendAndReadDataAsync(mCmdBuffer).Result;
                        recvLen = resultVal == null ? -1 : resultVal.Length;
                        if (recvLen > 0)
                        {
                            return recvLen;
                        }

                        return -1;
                    case CommMode.COMMUNICATION_INFO:
                        mBLECentral.Setting(ProtocolType.INFO);
                        resultVal = mBLECentral.SendAndReadDataAsync(mCmdBuffer).Result;
                        recvLen = (resultVal == null ? -1 : resultVal.Length);
                        if (recvLen > 0)
                        {
                            // On success the info reply is also copied into the data model.
                            mDataModel.InfoValue = mBLECentral.GetInfoValue();
                            return recvLen;
                        }

                        return -1;
                    // The first request returns the log block count, and then blocks 0 to count
                    // minus 1 are requested, each being retried while the link is up.
                    case CommMode.COMMUNICATION_LOG:     // get all log
                        if (mBLECentral.IsConnected)
                        {
                            mBLECentral.Setting(ProtocolType.LOG);
                            resultVal = mBLECentral.SendAndReadDataAsync(VdiCommand.GetLogItemMultiBlockIdCmd).Result;
                            recvLen = (resultVal == null ? -1 : resultVal.Length);
                            if (recvLen > 0)
                            {
                                logBlockCount = mBLECentral.GetLogBlocksCount();
                            }

                            for (int i = 0; i < logBlockCount; i++)
                            {
                                // Indices below 255 write only the low byte into byte 1 and leave
                                // byte 0 unchanged; from 255 on, the high byte goes into byte 0,
                                // so index 300 is sent as 0x01, 0x2C and index 255 as 0x00, 0xFF.
                                if (i < 255)
                                {
                                    VdiCommand.GetLogItemMultiBlockIdCmd[1] = (byte)i;
                                }
                                else
                                {
                                    VdiCommand.GetLogItemMultiBlockIdCmd[0] = (byte)((i & 0xFF00) >> 8);
                                    VdiCommand.GetLogItemMultiBlockIdCmd[1] = (byte)((i) & 0xFF);
                                }

                                resultVal = mBLECentral.SendAndReadDataAsync(VdiCommand.GetLogItemMultiBlockIdCmd).Result;
                                recvLen = resultVal == null ? -1 : resultVal.Length;

                                if (recvLen <= 0)
                                {
                                    if (mBLECentral.IsConnected == false)
                                    {
                                        return -1;
                                    } else
                                    {
                                        i--;
                                    }
                                    
                                }
                            }

                            // Both index bytes are rewound so the next log read starts from block
                            // 0, and the result is the length of the last block's reply.
                            VdiCommand.GetLogItemMultiBlockIdCmd[0] = 0x00;
                            VdiCommand.GetLogItemMultiBlockIdCmd[1] = 0x00;

                            return recvLen;
                        }

                        return -1;
                    case CommMode.COMMUNICATION_READ_WRITE_MEMORY:
                        mBLECentral.Setting(ProtocolType.READ_WRITE_MEMORY);
                        resultVal = mBLECentral.SendAndReadDataAsync(mCmdBuffer).Result;
                        recvLen = (resultVal == null ? -1 : resultVal.Length);
                        if (recvLen > 0)
                        {
                            return recvLen;
                        }

                        return -1;
                    case CommMode.COMMUNICATION_TEST_PRESENT:
                        // Returns the write result code directly; a WriteCommandError clears
                        // IsSendInitCommand so callers can tell that init must be sent again.
                        recvLen = mBLECentral.WriteTestPresentCharacteristic();
                        if(recvLen == (int)CommErrorCode.WriteCommandError) {
                            IsSendInitCommand = false;
                        }
                        return recvLen;
                    case CommMode.COMMUNICATION_COMMAND:
                        // A fixed four-byte command is written through the command protocol, and
                        // on a positive result the loop thread polls IsCompleted once a second,
                        // blocking every other queued request until the command finishes.
                        byte[] cmd = new byte[4] { 0x81, 0x04, 0x03, 0xE8 };
                        recvLen = mBLECentral.CommandProtocol.WriteValueProcess(cmd);

                        if(recvLen > 0)
                        {
                            do
                            {
                                Thread.Sleep(1000);

                            } while (mBLECentral.CommandProtocol.IsCompleted == false);
                        }
                        return recvLen;
                    default:
                        break;
                }

            }
            catch (Exception e)
            {
                return -1;
            }


            // Reached by the modes that break out of the switch (scan, stop scan, disconnect, LV
            // value read and unknown modes), where recvLen is still 0.
            return recvLen;
        }

        /// <summary>
        /// Requests an RSSI read and then returns the adapter's RSSI property as it stands after
        /// the call.
        /// </summary>
        public int ReadRssi()
        {
            mBLECentral.ReadRssiValue();
            return mBLECentral.RSSI;
        }

        /// <summary>
        /// Passes the adapter's setting result through, null included.
        /// </summary>
        public System.Nullable<bool> SettingResultValue
        {
            get
            {
                return mBLECentral.GetSettingResult();
            }

        }

        /// <summary>
        /// These write-only callback setters forward to the adapter and are ignored when there is
        /// no adapter.
        /// </summary>
        public BLEWrapper.CustomFunc BLEConnectedAction
        {
            set
            {
                if (mBLECentral == null)
                {
                    return;
                }

                mBLECentral.BLEConnectedAction = value;
            }
        }

        public BLEWrapper.CustomFunc BLEDisconnectedAction
        {
            set
            {
                if (mBLECentral == null)
                {
                    return;
                }

                mBLECentral.BLEDisconnectedAction = value;
            }
        }

        public BLEWrapper.CustomFunc BLEScanFailedAction
        {
            set
            {
                if (mBLECentral == null)
                {
                    return;
                }

                mBLECentral.BLEScanFailedAction = value;
            }
        }

        public BLEWrapper.DiscoveredDeviceCustomFunc BLEDiscoveredDeviceAction
        {
            set
            {
                if (mBLECentral == null)
                {
                    return;
                }

                mBLECentral.BLEDiscoveredDeviceAction = value;
            }
        }

        public BLEWrapper.GetLogRawValueFunc BLEGetLogRawValueAction
        {
            set
            {
                if (mBLECentral == null)
                {
                    return;
                }

                mBLECentral.BLEGetLogRawValueAction = value;
            }
        }

        public BLEWrapper.CustomFunc BLEConnectOverTime
        {
            set
            {
                if (mBLECentral == null)
                {
                    return;
                }

                mBLECentral.BLEConnectOverTime = value;
            }
        }

        /// <summary>
        /// Reports false when there is no adapter as well as when Bluetooth is off.
        /// </summary>
        public bool IsBtEnabled
        {
            get
            {
                if (mBLECentral == null)
                {
                    return false;
                }

                return mBLECentral.IsBtEnabled();
            }
        }

        public void ShowEnableBTDialog()
        {
            if (mBLECentral == null)
            {
                return;
            }

            mBLECentral.ShowEnableBTDialog();
        }

        public bool EnableBT()
        {
            if (mBLECentral == null)
            {
                return false;
            }

            return mBLECentral.EnableBT();
        }

        public bool DisableBT()
        {
            if (mBLECentral == null)
            {
                return false;
            }

            return mBLECentral.DisableBT();
        }

        public bool IsCanConnect
        {
            get
            {
                if (mBLECentral == null)
                {
                    return false;
                }

                return mBLECentral.IsCanConnect;
            }
        }

        /// <summary>
        /// Starts scanning directly, the same as StartScan.
        /// </summary>
        public void Scan()
        {
            if (mBLECentral == null)
            {
                return;
            }

            mBLECentral.StartScanning();
        }

        /// <summary>
        /// Builds a new list from the values of the adapter's device dictionary on each access, so
        /// later discoveries do not appear in a list already returned.
        /// </summary>
        public List<BluetoothDevice> BleDevices
        {
            get
            {
                if (mBLECentral == null)
                {
                    return null;
                }

                return mBLECentral.GetDevices().Values.ToList<BluetoothDevice>();
            }
        }

        public void ReadFirmwareRevision()
        {
            if (mBLECentral == null)
            {
                return;
            }

            mBLECentral.ReadFirmwareRevision();
        }

        public void ReadSoftwareRevision()
        {
            if (mBLECentral == null)
            {
                return;
            }

            mBLECentral.ReadSoftwareRevision();
        }


        public void ReadSerialNumber()
        {
            if (mBLECentral == null)
            {
                return;
            }

            mBLECentral.ReadSerialNumber();
        }

        /// <summary>
        /// Returns an empty string rather than null when there is no adapter.
        /// </summary>
        public String DeviceName
        {
            get
            {
                if (mBLECentral == null)
                {
                    return "";
                }

                return mBLECentral.DeviceName;
            }
        }

        public void BindDeviceName(String deviceName)
        {
            if (mBLECentral == null)
            {
                return;
            }

            mBLECentral.BindDeviceName(deviceName);
        }

        public bool IsScanning
        {
            get
            {
                if (mBLECentral == null)
                {
                    return false;
                }

                return mBLECentral.IsScanning;
            }
        }

        /// <summary>
        /// The timeout is given in milliseconds and passed to the adapter unchanged.
        /// </summary>
        public void SetScanTimeout(int scanTimeoutInMillisec)
        {
            if(mBLECentral == null)
            {
                return;
            }

            mBLECentral.SetScanTimeout(scanTimeoutInMillisec);
        }
    }

}
