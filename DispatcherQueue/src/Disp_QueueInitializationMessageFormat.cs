using System;

using System.Collections.Generic;



using DispatcherShared;



namespace Dispatcher_Queue

{
    /// <summary>
    /// Holds a queue's role and destination for setup. Both are fixed at construction; only Address
    /// can change afterwards.
    /// </summary>
    public class Disp_QueueInitializationMessageFormat

    {

        /// <summary>
        /// With the parameterless constructor and no setters, this stays false and Destination
        /// stays the default QueueType.
        /// </summary>
        private bool _isReciever;

        private QueueType _destination;



        /// <summary>

        /// Default Constructor for Serialization

        /// </summary>

        public Disp_QueueInitializationMessageFormat()

        {

        }



        /// <summary>

        /// Constructor with Reciever flag and Destination

        /// </summary>

        /// <param name="isReciever">Is the Queue Recivever or Sender?</param>

        /// <param name="destination">Destination Queue of this Queue</param>

        public Disp_QueueInitializationMessageFormat(Boolean isReciever, QueueType destination)

        {

            _isReciever = isReciever;

            _destination = destination;

        }



        public Boolean IsReciever

        {

            get { return _isReciever; }

        }



        public QueueType Destination

        {

            get { return _destination; }

        }



        /// <summary>

        /// This has to be used when there are 2 IPC (No Inproc) Which server multiple Queue Instances

        /// so the Recv can query for the Address

        /// </summary>

        public string Address { get; set; }

    }

}
