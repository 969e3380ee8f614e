// Stands in for the command service host: listens on 127.0.0.1, reads each request in StreamHelper's
// framing, decodes it with 005's own command class for its id and answers with the command's Result.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Cyvovo.Novapoint.Service.Commands;
using Cyvovo.Novapoint.Service.Streaming;

namespace CommandServer
{
    public class CommandServer
    {
        private readonly TcpListener m_listener;
        private readonly Dictionary<uint, Type> m_commandTypes = new Dictionary<uint, Type>();
        private readonly ManualResetEvent m_stopped = new ManualResetEvent(false);
        private readonly List<Socket> m_connections = new List<Socket>();

        public CommandServer(int port)
        {
            m_listener = new TcpListener(IPAddress.Loopback, port);
            var byId = typeof(NovapointCommandBase).Assembly.GetTypes()
                .Where(t => t.IsSubclassOf(typeof(NovapointCommandBase)) && !t.IsAbstract && t.GetConstructor(Type.EmptyTypes) != null)
                .GroupBy(t => (uint)((NovapointCommandBase)Activator.CreateInstance(t)).CommandId);
            foreach (var group in byId)
            {
                if (group.Count() == 1)
                    m_commandTypes[group.Key] = group.First();
                else
                    SharedIds[(CommandIds)group.Key] = group.Select(t => t.Name).ToList();
            }
            // Both classes of this id send an int and the tag and read an error code and tasks, so one class decodes and answers both.
            m_commandTypes[(uint)CommandIds.GET_TASKSWITHOBJECTIDASRESULT_COMMAND] = typeof(GetTasksWithObjectIdAsResultCommand);
            SharedIds.Remove(CommandIds.GET_TASKSWITHOBJECTIDASRESULT_COMMAND);
        }

        /// <summary>The in-memory model that the handlers read and change.</summary>
        public ServiceModel Model { get; } = new ServiceModel();

        /// <summary>Ids that more than one command class sends with different layouts; such requests cannot be decoded and are not answered.</summary>
        public Dictionary<CommandIds, List<string>> SharedIds { get; } = new Dictionary<CommandIds, List<string>>();

        public int Port => ((IPEndPoint)m_listener.LocalEndpoint).Port;

        public void Start()
        {
            m_listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        /// <summary>Stops listening and closes the open connections, so a client must reconnect.</summary>
        public void Stop()
        {
            m_listener.Stop();
            lock (m_connections)
                m_connections.ForEach(c => c.Close());
            m_stopped.Set();
        }

        public void Wait() => m_stopped.WaitOne();

        private void AcceptLoop()
        {
            while (true)
            {
                Socket socket;
                try
                {
                    socket = m_listener.AcceptSocket();
                }
                catch (Exception)
                {
                    return;
                }
                lock (m_connections)
                    m_connections.Add(socket);
                new Thread(() => Serve(socket)) { IsBackground = true }.Start();
            }
        }

        private void Serve(Socket socket)
        {
            using (socket)
            {
                while (true)
                {
                    var request = new BinaryStream();
                    if (!StreamHelper.ReadCompleteStream(socket, request))
                        return;
                    BinaryStream reply;
                    try
                    {
                        reply = Answer(request);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("Request not decoded: {0}", e.Message);
                        return;
                    }
                    if (reply == null || !StreamHelper.SendStream(socket, reply, true))
                        return;
                }
            }
        }

        /// <summary>Decodes one request with the command class of its id; null when the id has no single class.</summary>
        public NovapointCommandBase Decode(BinaryStream request)
        {
            request.Read(out uint id);
            Type type;
            if (!m_commandTypes.TryGetValue(id, out type))
            {
                Console.Error.WriteLine("No single command class for id {0} ({1})", id, (CommandIds)id);
                return null;
            }
            var command = (NovapointCommandBase)Activator.CreateInstance(type);
            command.DecodeVersion(request, out _);
            command.Decode(request);
            return command;
        }

        /// <summary>Decodes one request and encodes its answer; null when it cannot be decoded.</summary>
        public BinaryStream Answer(BinaryStream request)
        {
            var command = Decode(request);
            if (command == null)
                return null;
            lock (Model)
            {
                try
                {
                    if (!Model.Handle(command))
                    {
                        Console.Error.WriteLine("{0} is not served by the stand-in", command.GetType().Name);
                        command.Result.ErrorCode = -1;
                    }
                }
                catch (System.Reflection.TargetInvocationException e)
                {
                    Console.Error.WriteLine("{0} failed: {1}", command.GetType().Name, e.InnerException?.Message);
                    command.Result.ErrorCode = -1;
                }
            }
            var reply = new BinaryStream();
            command.Result.Encode(reply);
            return reply;
        }
    }
}
