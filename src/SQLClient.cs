/*
 * Table access per model type over the SQLite connection that DataBase.Instance holds. There is
 * one lazily created instance per T, and it holds no state of its own. Every method serializes on
 * DataBase.SyncObject, except GetAll(conn), which uses the caller's connection and takes no lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SQLite;

namespace CalvaZo
{
    /// <summary>
    /// Table access for one model type over the shared DataBase connection.
    /// </summary>
    public class SQLClient<T> where T : new()
    {
        private static SQLClient<T> _instance;

        public static SQLClient<T> Instance
        {
            get
            {
                // Creation is not locked, so two threads may each build an instance. Either one
                // works, since the class keeps no state.
                if (_instance == null)
                    _instance = new SQLClient<T>();
                return _instance;
            }
        }

        private SQLiteConnection Conn
        {
            // Read on every use, so calls always go to whatever connection DataBase holds at that
            // moment.
            get { return DataBase.Instance.Conn; }
        }

        public List<T> GetAll()
        {
            lock (DataBase.SyncObject)
                return Conn.Table<T>().ToList();
        }

        public List<T> GetAll(SQLiteConnection conn)
        {
            // Takes no lock; the caller owns this connection and any locking it needs.
            return conn.Table<T>().ToList();
        }

        public T Get()
        {
            lock (DataBase.SyncObject)
                return Conn.Table<T>().FirstOrDefault();
        }

        public T GetById(string id)
        {
            lock (DataBase.SyncObject)
                return Conn.Find<T>(id);
        }

        public void Insert(T item)
        {
            lock (DataBase.SyncObject)
                Conn.Insert(item);
        }

        public void Insert(List<T> items)
        {
            InsertAll(items);
        }

        public void InsertAll(List<T> items)
        {
            if (items == null)
                return;
            lock (DataBase.SyncObject)
                Conn.InsertAll(items, "OR REPLACE");
        }

        public void InsertOrReplace(T item)
        {
            lock (DataBase.SyncObject)
                Conn.InsertOrReplace(item, typeof(T));
        }

        public void Update(T item)
        {
            lock (DataBase.SyncObject)
                Conn.Update(item);
        }

        public void DeleteById(string id)
        {
            lock (DataBase.SyncObject)
                Conn.Delete<T>(id);
        }

        public void DeleteAll()
        {
            lock (DataBase.SyncObject)
                Conn.DeleteAll<T>();
        }

        public void DeleteWhere(string where)
        {
            lock (DataBase.SyncObject)
                Conn.Execute(string.Format("DELETE FROM {0} WHERE {1}", Conn.GetMapping<T>().TableName, where));
        }
    }
}
