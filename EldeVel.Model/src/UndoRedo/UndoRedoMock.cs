/*
 * Undo points live in a list ordered oldest first, and pointer holds the index of the latest
 * applied point, with -1 meaning none. Creating a point drops every entry above the pointer before
 * appending. A permanent point also commits every earlier entry of the same command, and Revert
 * removes that command's temporary entries and moves the pointer down. Undo and Redo only shift
 * the pointer. A 20 ms timer counts ticks that serve as a rough time stamp in the log lines
 * written through the static DebugStack.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Timers;
using EldeVel.Model.Interface;
using EldeVel.Utility;
using EldeVel.Model.Commands;
using EldeVel.Model.UndoRedo.Interface;



namespace EldeVel.Model.UndoRedo
{
    /// <summary>
    /// Keeps a list of undo points per command and moves a pointer on undo and redo.
    /// Every change is written to a log file.
    /// </summary>
    public sealed class UndoRedoMock :IUndoRedoStack, IDisposable
    {
        /// <summary>
        /// ToConsole writes nothing, because WriteLn only acts in ToFile mode.
        /// </summary>
        enum DebugLog { ToConsole, ToFile };
        /// <summary>
        /// Static logger whose mode, file and writer are shared by every UndoRedoMock instance.
        /// </summary>
        class DebugStack
        {
            static DebugLog logging;
            static FileStream logStream = null;
            static StreamWriter writer = null;
            static string fileName = string.Empty;
            static bool isOpened = false;


            /// <summary>
            /// Starts with a relative file name in console mode; each constructor of the outer
            /// class switches the shared mode to file.
            /// </summary>
            static DebugStack()
            {
                fileName = "undoredoLog.txt";

                logging = DebugLog.ToConsole;
            }

            public static DebugLog Logging
            {
                get { return logging; }
                set { logging = value; }
            }

            /// <summary>
            /// Appends to the log file and allows shared writes; isOpened is set even when there is
            /// no file name, so Open is not retried on every write.
            /// </summary>
            public static void Open()
            {
                if (fileName != string.Empty)
                {
                    logStream = new FileStream(fileName, FileMode.Append, FileAccess.Write, FileShare.Write);
                    writer = new StreamWriter(logStream);
                }
                isOpened = true;
            }

            /// <summary>
            /// The file is opened lazily on the first write in file mode, and each line is flushed
            /// at once so entries reach the file right away.
            /// </summary>
            public static void WriteLn(string msg)
            {
                if (logging == DebugLog.ToFile)
                {
                    if (isOpened == false)
                    {
                        Open();
                    }

                    if (logStream != null && writer != null)
                    {
                        // Locking on the writer keeps lines from different threads from
                        // interleaving.
                        lock (writer)
                        {
                            writer.WriteLine(msg);
                            writer.Flush();
                        }
                    }
                }
            }

            /// <summary>
            /// Resets isOpened so the next WriteLn reopens the file; the fields keep the closed
            /// objects until Open replaces them.
            /// </summary>
            public static void Close()
            {
                isOpened = false;
                if (writer != null)
                {
                    writer.Close();
                    writer.Dispose();
                }
                if (logStream != null)
                {
                    logStream.Close();
                    logStream.Dispose();
                }

            }
        }

        /// <summary>
        /// Pairs a command with its temporary flag; Commit can later turn the flag to false.
        /// </summary>
        class UndoData
        {
            bool isTemporary;
            readonly ICommand command;

            public bool IsTemporary 
            {
                get { return isTemporary; }
                set { isTemporary = value; }
            }

            public ICommand Command
            {
                get { return command; }
            }

            public UndoData(ICommand command, bool isTemporary) 
            {
                this.command = command;
                this.isTemporary = isTemporary;
            }
        }

        /// <summary>
        /// The stack is ordered oldest first, and pointer holds the index of the latest applied
        /// entry, with -1 for none.
        /// </summary>
        List<UndoData>  stack;
        int             pointer;
        Timer           timer;
        /// <summary>
        /// Counts timer ticks of about 20 ms each; it is used only as a time stamp in log messages.
        /// </summary>
        int             timerTick;
        /// <summary>
        /// Stays false until the first Undo or Redo call and then remains true, so CanUndo and
        /// CanRedo log only after that point.
        /// </summary>
        bool            canWriteToLog;


        public UndoRedoMock()
        {
            stack = new List<UndoData>();
            pointer = -1;

            // System.Timers.Timer raises Elapsed on a pool thread about every 20 ms.
            timer = new Timer();
            timer.Elapsed += timer_Elapsed;
            timer.Interval = 20;
            timer.Start();

            // Changes the shared static mode, so every later log line in the process goes to the
            // file.
            DebugStack.Logging = DebugLog.ToFile;
        }


        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            timerTick += 1;
        }


        /// <summary>
        /// Both counters scan the whole list and run on every log message.
        /// </summary>
        int GetNumberOfPermanent()
        {
            int numPermanent = 0;
            foreach (UndoData item in stack)
            {
                if (false == item.IsTemporary)
                    numPermanent++;
            }

            return numPermanent;
        }


        int GetNumberOfTemporary()
        {
            int numTemporary = 0;
            foreach (UndoData item in stack)
            {
                if (item.IsTemporary)
                    numTemporary++;
            }

            return numTemporary;
        }


        #region IUndoRedoStack Members


        /// <summary>
        /// Example: for [A,B,C] with pointer 0, the pointer becomes 1, RemoveRange(1,2) drops B and
        /// C, and the result is [A,D] with pointer 1.
        /// </summary>
        public void CreateUndoPoint(ICommand command)
        {
            // The pointer advances, entries above the pointer are dropped, and the new point is
            // appended at the end.
            pointer++;
            if (pointer < stack.Count) stack.RemoveRange(pointer, stack.Count - pointer);
            stack.Add(new UndoData(command, true));

            string msg = string.Format(" *** UndoRedoMock.CreateUndoPoint({0}): new \'temporary\' undo point was created.  Stack Length {1},  pointer {2},  #Temporary {3},  #Permanent {4},  time={5}", 
                                        command.CommandName, stack.Count, pointer, GetNumberOfTemporary(),GetNumberOfPermanent(), timerTick);
            DebugStack.WriteLn(msg);
        }


        /// <summary>
        /// When commit is true, a permanent entry is appended the same way, and Commit then also
        /// makes every other entry of this command permanent.
        /// </summary>
        public void CreateUndoPoint(ICommand command, bool commit)
        {
            if (commit == false)
            {
                CreateUndoPoint(command);
            }
            else
            {
                pointer++;
                if (pointer < stack.Count) stack.RemoveRange(pointer, stack.Count - pointer);
                stack.Add(new UndoData(command, false));

                string msg = string.Format(" *** UndoRedoMock.CreateUndoPoint({0}): new \'PERMANENT\' undo point was created.  Stack Length {1},  pointer {2},  #Temporary {3},  #Permanent {4},  time={5}",
                                            command.CommandName, stack.Count, pointer, GetNumberOfTemporary(), GetNumberOfPermanent(), timerTick);
                DebugStack.WriteLn(msg);

                Commit(command);
            }
        }


        /// <summary>
        /// Only moves the pointer; no command is run here and PageUpdated is not raised.
        /// </summary>
        public void Redo()
        {
            canWriteToLog = true;

            if (CanRedo())
            {
                pointer += 1;

                canWriteToLog = true;

                string msg = string.Format(" *** UndoRedoMock.Redo(): Redo executed.  Stack Length {0},  pointer = {1},  #Temporary {2},  #Permanent {3},  time={4}",
                                             stack.Count, pointer, GetNumberOfTemporary(), GetNumberOfPermanent(), timerTick);
                DebugStack.WriteLn(msg);
            }

            canWriteToLog = true;
        }


        /// <summary>
        /// Like Redo, this only moves the pointer down by one.
        /// </summary>
        public void Undo()
        {
            canWriteToLog = true;

            if (CanUndo())
            {
                pointer -= 1;

                canWriteToLog = true;

                string msg = string.Format(" *** UndoRedoMock.Undo(): Undo executed.  Stack Length {0},  pointer = {1},  #Temporary {2},  #Permanent {3},  time={4}",
                                            stack.Count, pointer, GetNumberOfTemporary(), GetNumberOfPermanent(), timerTick);

                DebugStack.WriteLn(msg);
            }

            canWriteToLog = true;
        }


        /// <summary>
        /// True whenever pointer is 0 or more; at -1 everything has been undone.
        /// </summary>
        public bool CanUndo()
        {
            string msg = string.Empty;

            if (pointer >= 0 && stack.Count > 0)
            {
                msg = string.Format(" *** UndoRedoMock.CanRedo(): Redo CAN be executed.  Stack Length = {0},  pointer = {1}", stack.Count, pointer);

                if (canWriteToLog == true)
                    DebugStack.WriteLn(msg);

                return true;
            }

            msg = string.Format(" *** UndoRedoMock.CanUndo(): Undo cannot be executed.  Stack Length = {0},  pointer = {1}", stack.Count, pointer);

            if (canWriteToLog == true)
                DebugStack.WriteLn(msg);

            return false;
        }


        public event EventHandler PageUpdated;

        /// <summary>
        /// Copying the handler into a local first means an unsubscription between the check and the
        /// call cannot leave a null delegate.
        /// </summary>
        void InvokePageUpdated(EventArgs pEventArgs)
        {
            var handler = PageUpdated;

            if (handler != null) handler(this, pEventArgs);
        }


        /// <summary>
        /// True only when an entry lies above the pointer. Example: with three entries, pointer 1
        /// gives true and pointer 2 gives false; an empty stack gives false.
        /// </summary>
        public bool CanRedo()
        {
            string msg = string.Empty;

            if (stack.Count == 0)
            {
                msg = string.Format(" *** UndoRedoMock.CanRedo(): Redo cannot be executed.  Stack Length = {0},  pointer = {1}", stack.Count, pointer);
                if (canWriteToLog == true)
                    DebugStack.WriteLn(msg);

                return false;
            }

            if (pointer >= stack.Count - 1 && stack.Count > 0)
            {
                msg = string.Format(" *** UndoRedoMock.CanRedo(): Redo cannot be executed.  Stack Length = {0},  pointer = {1}", stack.Count, pointer);
                if (canWriteToLog == true)
                    DebugStack.WriteLn(msg);

                return false;
            }

            msg = string.Format(" *** UndoRedoMock.CanRedo(): Redo CAN be executed.  Stack Length = {0},  pointer = {1}", stack.Count, pointer);
            if (canWriteToLog == true)
                DebugStack.WriteLn(msg);

            return true;
        }




        /// <summary>
        /// Entries are matched by reference on the interface type, anywhere in the list, including
        /// entries above the pointer.
        /// </summary>
        public void Commit(ICommand command)
        {
            for (int i = 0; i < stack.Count; i++)
            {
                if (stack[i].Command == command)
                {
                    stack[i].IsTemporary = false;
                }
            }


            string msg = string.Format(" *** UndoRedoMock.Commit({0}): all temporary Undo for command '{0}' were COMMITED (become permanent in undoredo stack).  Stack Length {1},  pointer {2},  #Temporary {3},  #Permanent {4},  time={5}",
                                        command.CommandName, stack.Count, pointer, GetNumberOfTemporary(), GetNumberOfPermanent(), timerTick);
            DebugStack.WriteLn(msg); 
        }


        /// <summary>
        /// Example: for [A temp, B perm, A temp] with pointer 2, removing index 0 makes the pointer
        /// 1; the next pass removes the former index 2 and makes it 0, leaving [B] with pointer 0.
        /// </summary>
        public void Revert(ICommand command)
        {
            bool isAllFound = false;

            // The scan restarts after each removal because RemoveAt shifts the later indexes; the
            // pointer moves down for each removed entry at or below it.
            while (!isAllFound)
            {
                isAllFound = true;

                for (int i = 0; i < stack.Count; i++)
                {
                    if (stack[i].Command == command && stack[i].IsTemporary == true)
                    {
                        stack.RemoveAt(i);
                        if (i <= pointer) pointer--;
                        isAllFound = false;
                        break;
                    }
                }
            }


            string msg = string.Format(" *** UndoRedoMock.Revert({0}): all temporary Undo-s for command '{0}' were REVERTED (removed from undoredo stack).  Stack Length {1},  pointer {2},  #Temporary {3},  #Permanent {4},  time={5}",
                                        command.CommandName, stack.Count, pointer, GetNumberOfTemporary(), GetNumberOfPermanent(), timerTick);
            DebugStack.WriteLn(msg); 
        }


        public void Clear()
        {
        }

        #endregion
        #region IDisposable Members

        /// <summary>
        /// Stops and releases the tick timer, so timerTick no longer advances.
        /// </summary>
        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
        }

        #endregion
    }
}
