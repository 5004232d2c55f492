/*
 * Carries a document to a background save: DoSave writes it as a recovery file, raises EndSave,
 * then disposes the document and clears the field.
 */
using System;


namespace EldeVel
{
    public class SaveThreadParam
    {
        public EldeVel.Model.Document doc;
        public delegate void EndSaveDelegate();

        private EndSaveDelegate w;

        public event EndSaveDelegate EndSave
        {
            add
            {
                // Add and remove lock the instance, so subscribers on different threads do not
                // lose handlers.
                lock (this)
                {
                    w += value;
                }
            }
            remove
            {
                lock (this)
                {
                    w -= value;
                }
            }
        }

        public void DoSave()
        {
            try
            {
                FileOperation.SaveRecovery(doc);

                // Copying the delegate once keeps a concurrent unsubscribe from nulling it between
                // the check and the call; handlers run before the document is disposed.
                EndSaveDelegate handler = w;
                if (handler != null)
                    handler();
                doc.Dispose();
                doc = null;

            }
            catch (Exception e)
            {
                EldeVel.Utility.ExceptionHandler.Instance.HandleException("TODO: change message here", e);
                EldeVel.Utility.EldevelLog.WriteException(e.ToString(), "SaveThreadParam.DoSave");
                // The document is still disposed after a failed save, and an error from that
                // disposal is reported separately.
                try
                {
                    doc.Dispose();
                    doc = null;
                }
                catch (Exception ex2)
                {
                    EldeVel.Utility.ExceptionHandler.Instance.HandleException("Message", ex2);
                }
            }
        }
    }
}
