using System;






namespace Dispatcher_Queue

{
    [Serializable()]

    public class Disp_QueueMessage

    {

        public Disp_QueueMessage()

        {

            // Created here so a new message never starts with a null QueueMessageFormat.
            QueueMessageFormat = new Disp_QueueMessageFormat();

        }



        public DispatcherShared.QueueType Source { get; set; }

        public DispatcherShared.QueueType Destination { get; set; }

        public string FullAddress { get; set; }

        public Disp_QueueMessageFormat QueueMessageFormat { get; set; }



    }



    [Serializable()]

    public class Disp_QueueMessageFormat : IDisposable

    {

        public string Label { get; set; }

        public int? AppSpecific { get; set; }

        /// <summary>
        /// For [Serializable] serialization, whatever object is stored here must itself be
        /// serializable.
        /// </summary>
        public Object Body { get; set; }



        public void Dispose()

        {

            GC.SuppressFinalize(this);

        }

    }

}
