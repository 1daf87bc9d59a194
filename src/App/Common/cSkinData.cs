/*
 * Loads seasonal skin tables from one binary stream and answers which skin applies at a given
 * moment. The tables cover kunoichi, komainu, UI, BGM, kunoichi voice and home main actor skins,
 * plus time-windowed skin events. load must run before any lookup; it reads the sections in a
 * fixed order and keeps only entries whose enable byte is nonzero. Every *FromTime lookup calls
 * GetEnableSkinEvents to get the events whose window contains the time, highest Priority first. It
 * then returns the first skin item whose Event equals an event ID (and whose extra keys match), or
 * null. Path properties rebuild forward-slash paths under "Actor", "Actor2D" or "UI" on each read.
 */
using System;
using System.Collections.Generic;

#region cSkinData

namespace Samurai.App.Common
{
    /// <summary>
    /// スキンデータ.
    /// </summary>
    public class cSkinData
    {
        #region cSkinData.cComparerSkinEventData

        /// <summary>
        /// スキンイベントデータ降順ソートのためのコンパレータですよ.
        /// </summary>
        public class cComparerSkinEventData : System.Collections.IComparer ,
            System.Collections.Generic.IComparer<cSkinEventData>
        {
            /// <summary>
            /// コンストラクタ
            /// </summary>
            public cComparerSkinEventData()
                : base()
            {
            }

            /// <summary>
            /// Sorts events by descending Priority, with nulls last. For example, x.Priority 5 and
            /// y.Priority 10 give 10 - 5 = 5, which is positive, so x is placed after y and the
            /// higher priority comes first.
            /// </summary>
            public int Compare(cSkinEventData x, cSkinEventData y)
            {
                if (x == null && y == null)
                {
                    return 0;
                }
                else if (x == null)
                {
                    return 1;
                }
                else if (y == null)
                {
                    return -1;
                }

                // Both ushort values are promoted to int before the subtraction, so the result
                // stays within ±65535 and cannot overflow.
                return y.Priority - x.Priority;
            }

            /// <summary>
            /// Non-generic entry point. Any argument that is not a cSkinEventData becomes null
            /// through the as cast, so it sorts after real events rather than throwing.
            /// </summary>
            public int Compare(object x, object y)
            {
                cSkinEventData xx = x as cSkinEventData;
                cSkinEventData yy = y as cSkinEventData;

                return Compare(xx, yy);
            }
        }

        #endregion

        #region cSkinData.aSkinItem<T>

        /// <summary>
        /// スキン用のアイテムです.
        /// </summary>
        /// <typeparam name="T">IDの型です＞＜</typeparam>
        public abstract class aSkinItem<T>
        {
            /// <summary>
            /// スキンのIDです.
            /// </summary>
            public T ID { get; private set; }

            /// <summary>
            /// このスキンイベントのIDです.
            /// </summary>
            public uint Event { get; private set; }

            /// <summary>
            /// 有効かどうかです.
            /// </summary>
            public bool Enable { get; private set; }

            /// <summary>
            /// 読み込みます.
            /// </summary>
            /// <param name="id">スキンのIDです.</param>
            /// <param name="reader">ぼくのマイリーダーよ.</param>
            public virtual void load(T id, cBinaryReader reader)
            {
                // Header shared by every skin item: a ushort event ID, an enable byte where any
                // nonzero value counts as true, then one more byte that is read only to advance
                // the stream. Subclasses call this first because their own fields follow this
                // header in the data.
                ID     = id;
                Event  = reader.getUShort();
                Enable = reader.getByte() > 0;
                reader.getByte();
            }
            
            /// <summary>
            /// インスタンスを初期化します.
            /// </summary>
            protected aSkinItem()
                : base()
            {
            }

            /// <summary>
            /// アクターディレクトリと指定されたパスを結合します.
            /// </summary>
            /// <param name="b">指定されたパスです.</param>
            /// <returns>アクセス可能なパスです.</returns>
            protected static string CombineActor(string b)
            {
                // Path.Combine can insert the platform separator, which is a backslash on Windows.
                // Replacing every backslash, including any inside b, keeps the result a
                // forward-slash path; for example "a/b" becomes "Actor/a/b".
                return System.IO.Path.Combine( "Actor", b ).Replace( '\\', '/' );
            }

            /// <summary>
            /// 2Dアクターディレクトリと指定されたパスを結合します.
            /// </summary>
            /// <param name="b">指定されたパスです.</param>
            /// <returns>アクセス可能なパスです.</returns>
            protected static string CombineActor2D(string b)
            {
                return System.IO.Path.Combine( "Actor2D", b ).Replace( '\\', '/' );
            }
        }

        #endregion

        #region cSkinData.cKunoichiSkinData

        /// <summary>
        /// くのいちスキンデータです
        /// </summary>
        public class cKunoichiSkinData : aSkinItem<eKunoichiSkin>
        {
            /// <summary>
            /// このスキンを適用するくのいちです.
            /// </summary>
            public eKunoichi Kunoichi { get; private set; }

            /// <summary>
            /// アクターのパミューです.
            /// </summary>
            public string ActorPath
            {
                // Combined on every read rather than stored, so the stored field stays the raw
                // relative path from the data.
                get { return CombineActor( m_ActorPath ); }
            }

            /// <summary>
            /// 2Dアクターのパミューです.
            /// </summary>
            public string Actor2DPath
            {
                get { return CombineActor2D( m_Actor2DPath ); }
            }

            /// <summary>
            /// 2D追撃かけてくるアクターのパミューです.
            /// </summary>
            public string Actor2DPursuitPath
            {
                get { return CombineActor2D( m_Actor2DPursuitPath ); }
            }

            /// <summary>
            /// データを読み込みます.
            /// </summary>
            /// <param name="id">くのいちスキンIDです.</param>
            /// <param name="reader">ぼくのマイリーダーよ.</param>
            public override void load(eKunoichiSkin id, cBinaryReader reader)
            {
                // After the shared header the record continues with a ushort kunoichi value and
                // three strings: actor, 2D actor and 2D pursuit path. The reads must stay in this
                // order to match the stream.
                base.load( id, reader );
                
                Kunoichi         = (eKunoichi)( reader.getUShort() );
                m_ActorPath      = reader.getString();
                m_Actor2DPath    = reader.getString();
                m_Actor2DPursuitPath = reader.getString();
            }

            /// <summary>
            /// Raw paths as read from the stream; callers see them only through the prefixed
            /// properties.
            /// </summary>
            private string m_ActorPath;
            private string m_Actor2DPath;
            private string m_Actor2DPursuitPath;
        }

        #endregion

        #region cSkinData.cKomainuSkinData

        /// <summary>
        /// こまいぬスキンデータです.
        /// </summary>
        public class cKomainuSkinData : aSkinItem<uint>
        {
            /// <summary>
            /// アクターのパミューです.
            /// </summary>
            public string ActorPath
            {
                // Same prefixing as the kunoichi skin: "Actor/" plus the raw path.
                get { return CombineActor( m_ActorPath ); }
            }

            /// <summary>
            /// 2Dアクターのパミューです.
            /// </summary>
            public string Actor2DPath
            {
                get { return CombineActor2D( m_Actor2DPath ); }
            }

            /// <summary>
            /// データを読み込みます.
            /// </summary>
            /// <param name="reader">ぼくのマイリーダーよ.</param>
            public override void load(uint id, cBinaryReader reader)
            {
                // A komainu record is the shared header followed by exactly two strings, the actor
                // path and then the 2D actor path.
                base.load( id, reader );

                m_ActorPath   = reader.getString();
                m_Actor2DPath = reader.getString();
            }

            private string m_ActorPath;
            private string m_Actor2DPath;
        }

        #endregion

        #region cSkinData.cUISkinData

        /// <summary>
        /// UISkinData.
        /// </summary>
        public class cUISkinData : aSkinItem<uint>
        {
            /// <summary>
            /// Identifier.
            /// </summary>
            public string Identifier { get; private set; }

            /// <summary>
            /// DirectoryPath.
            /// </summary>
            public string DirectoryPath
            {
                get
                {
                    // Same approach as CombineActor, but rooted at "UI" and written inline.
                    return System.IO.Path.Combine( "UI", m_DirectoryPath ).Replace( '\\', '/' );
                }
            }
            
            /// <summary>
            /// PrefabName.
            /// </summary>
            public string PrefabName { get; private set; }

            /// <summary>
            /// PrefabPath.
            /// </summary>
            public string PrefabPath
            { 
                // Combines the already-prefixed DirectoryPath with PrefabName, so a raw directory
                // "dir" and prefab "p" give "UI/dir/p".
                get { return System.IO.Path.Combine( DirectoryPath, PrefabName ).Replace( '\\', '/' ); }
            }

            /// <summary>
            /// データを読み込みます.
            /// </summary>
            /// <param name="reader">ぼくのマイリーダーよ.</param>
            public override void load(uint id, cBinaryReader reader)
            {
                base.load( id, reader );

                // Stream order after the header is Identifier, raw directory, prefab name.
                // Identifier is the key that GetUISkinDataFromTime matches on.
                this.Identifier   = reader.getString();
                m_DirectoryPath   = reader.getString();
                this.PrefabName   = reader.getString();
            }

            private string m_DirectoryPath;
        }

        #endregion
        
        #region cSkinData.cBGMSkinData
    
        /// <summary>
        /// BGMSkinData.
        /// </summary>
        public class cBGMSkinData : aSkinItem<uint>
        {
            /// <summary>
            /// Identifier.
            /// </summary>
            public string Identifier { get; private set; }

            /// <summary>
            /// CueSheet.
            /// </summary>
            public string CueSheet { get; private set; }

            /// <summary>
            /// CueName.
            /// </summary>
            public string CueName { get; private set; }

            /// <summary>
            /// Selecter.
            /// </summary>
            public string Selecter { get; private set; }

            /// <summary>
            /// データを読み込みます.
            /// </summary>
            /// <param name="reader">ぼくのマイリーダーよ.</param>
            public override void load(uint id, cBinaryReader reader)
            {
                base.load( id, reader );

                // Four strings follow the header in this order; Identifier is the key that
                // GetBGMSkinDataFromTime matches on.
                this.Identifier = reader.getString();
                this.CueSheet   = reader.getString();
                this.CueName    = reader.getString();
                this.Selecter   = reader.getString();
            }
        }

        #endregion

        #region cSkinData.cKunoichiVoiceSkinData

        /// <summary>
        /// KunoichiVoiceSkinData.
        /// </summary>
        public class cKunoichiVoiceSkinData : aSkinItem<uint>
        {
            /// <summary>
            /// Identifier.
            /// </summary>
            public string Identifier { get; private set; }

            /// <summary>
            /// Kunoichi.
            /// </summary>
            public eKunoichi Kunoichi { get; private set; }

            /// <summary>
            /// Selecter.
            /// </summary>
            public string Selecter { get; private set; }

            /// <summary>
            /// SelecterLabel.
            /// </summary>
            public string SelecterLabel { get; private set; }

            /// <summary>
            /// データを読み込みます.
            /// </summary>
            /// <param name="reader">ぼくのマイリーダーよ.</param>
            public override void load(uint id, cBinaryReader reader)
            {
                base.load( id, reader );

                // The ushort kunoichi value is read before the strings, and Identifier comes
                // before Selecter and SelecterLabel.
                this.Kunoichi   = (eKunoichi)reader.getUShort();
                this.Identifier = reader.getString();
                this.Selecter   = reader.getString();
                this.SelecterLabel = reader.getString();
            }
        }

        #endregion
        
        #region cSkinData.cHomeMainActorSkinData

        /// <summary>
        /// HomeMainActorSkinData
        /// </summary>
        public class cHomeMainActorSkinData : aSkinItem<uint>
        {
            /// <summary>
            /// アクターのパミューです.
            /// </summary>
            public string ActorPath
            {
                // Prefixed with "Actor/" on each read, like the other actor paths.
                get { return CombineActor( m_ActorPath ); }
            }

            /// <summary>
            /// データを読み込みます.
            /// </summary>
            /// <param name="reader">ぼくのマイリーダーよ.</param>
            public override void load(uint id, cBinaryReader reader)
            {
                base.load( id, reader );
                // A home main actor record is only the shared header plus one path string.
                m_ActorPath = reader.getString();
            }

            private string m_ActorPath;
        }

        #endregion
        
        #region cSkinData.cSkinEventData

        /// <summary>
        /// スキンイベントのデータよ.
        /// </summary>
        public class cSkinEventData
        {
            /// <summary>
            /// IDよ
            /// </summary>
            public uint ID { get; private set; }

            /// <summary>
            /// 有効かどうかよ.
            /// </summary>
            public bool Enable { get; private set; }
            
            /// <summary>
            /// 毎年何年の発動だとするかですよ
            /// </summary>
            public bool everyStartYear { get; private set; }
            
            /// <summary>
            /// 毎年何年の終了だとするかですよ
            /// </summary>
            public bool everyEndYear { get; private set; }
            
            /// <summary>
            /// 発動条件よ
            /// </summary>
            public cTime StartTime { get; private set; }
            
            /// <summary>
            /// 終了条件よ
            /// </summary>
            public cTime EndTime { get; private set; }

            /// <summary>
            /// 指定された年における発動時刻を取得します.
            /// </summary>
            public cTime getStartTime( int year )
            {
                // Rebuilds the stored start moment in the given year, keeping month, day, hour,
                // minute and second. GetEnableSkinEvents uses it when the data left the start year
                // as 0, meaning the event repeats every year.
                return new cTime( year, StartTime.Month, StartTime.Day, StartTime.Hour, StartTime.Minute, StartTime.Second );
            }
            
            /// <summary>
            /// 指定された年における終了時刻を取得します.
            /// </summary>
            public cTime getEndTime( int year )
            {
                // The end-side counterpart of getStartTime, used when the end year in the data was
                // 0.
                return new cTime( year, EndTime.Month, EndTime.Day, EndTime.Hour, EndTime.Minute, EndTime.Second );
            }

            /// <summary>
            /// 優先度よ.
            /// </summary>
            public ushort Priority { get; private set; }

            /// <summary>
            /// An event record has its own layout, separate from the skin item header. It is a uint
            /// ID, an enable byte, one byte read only to advance, start and end each as a ushort
            /// year plus month, day, hour and minute bytes, and finally a ushort priority.
            /// </summary>
            public void load(cBinaryReader reader)
            {
                ID     = reader.getUInt();
                Enable = reader.getByte() > 0;
                reader.getByte();

                int startYear   = (int)reader.getUShort();
                int startMonth  = (int)reader.getByte();
                int startDay    = (int)reader.getByte();
                int startHour   = (int)reader.getByte();
                int startMinute = (int)reader.getByte();

                int endYear     = (int)reader.getUShort();
                int endMonth    = (int)reader.getByte();
                int endDay      = (int)reader.getByte();
                int endHour     = (int)reader.getByte();
                int endMinute   = (int)reader.getByte();

                Priority        = reader.getUShort();

                // A year of 0 marks a yearly recurring bound; the flag tells lookups to substitute
                // the query's year.
                everyStartYear  = startYear == 0;
                everyEndYear    = endYear == 0;
                // Zero year, month or day are replaced by 2000, 1 and 1, so none of those date
                // fields reaches cTime as 0, and seconds are always 0. For example, start bytes
                // 0/12/24/0/0 give everyStartYear true and a StartTime of 2000-12-24 00:00:00.
                StartTime       = new cTime( ( startYear != 0 ) ? startYear : 2000, ( startMonth  != 0) ? startMonth : 1, ( startDay != 0  ) ? startDay : 1, startHour, startMinute, 0 );
                EndTime         = new cTime( ( endYear   != 0 ) ? endYear   : 2000, ( endMonth    != 0) ? endMonth   : 1, ( endDay   != 0  ) ? endDay   : 1, endHour,   endMinute,   0 );
            }
        }

        #endregion
        
        /// <summary>
        /// Kunoichi skins are keyed by their slot index cast to eKunoichiSkin. The other skin types
        /// sit in lists that are searched linearly, and events are keyed by their own ID.
        /// </summary>
        private Dictionary<eKunoichiSkin   , cKunoichiSkinData>    m_KunoichiSkinData = new Dictionary<eKunoichiSkin,cKunoichiSkinData>();
        private List<cKomainuSkinData>            m_KomainuSkinData = new List<cKomainuSkinData>();
        private List<cUISkinData>                 m_UISkinData      = new List<cUISkinData>();
        private List<cBGMSkinData>                m_BGMSkinData     = new List<cBGMSkinData>();
        private List<cKunoichiVoiceSkinData>      m_KunoichiVoiceSkinData = new List<cKunoichiVoiceSkinData>();
        private List<cHomeMainActorSkinData>      m_HomeMainActorSkinData = new List<cHomeMainActorSkinData>();
        private Dictionary<uint, cSkinEventData>  m_SkinEventData    = new Dictionary<uint,cSkinEventData>();

        /// <summary>
        /// インスタンスを初期化します.
        /// </summary>
        public cSkinData()
        {
            
        }

        /// <summary>
        /// くのいちスキンデータを取得します.
        /// </summary>
        /// <param name="id">くのいちスキンIDです.</param>
        /// <returns>くのいちスキンデータですよ.</returns>
        public cKunoichiSkinData GetKunoichiSkinData(eKunoichiSkin id)
        {
            // Returns null for a slot that was disabled in the data or never loaded.
            if (m_KunoichiSkinData.ContainsKey(id))
            {
                return m_KunoichiSkinData[id];
            }

            return null;
        }

        /// <summary>
        /// 有効なスキンイベントを取得します.
        /// </summary>
        /// <param name="time">指定された時刻です.</param>
        /// <returns>指定された時刻において有効なスキンの配列です.</returns>
        public cSkinEventData[] GetEnableSkinEvents(cTime time)
        {
            // Builds the list of events active at time. An empty result gives an empty array, not
            // null.
            List<cSkinEventData> list = new List<cSkinEventData>();

            foreach (cSkinEventData v in m_SkinEventData.Values)
            {
                // Recurring bounds take the query's year. For example, an event from 12/24 to
                // 12/26 every year, queried at 2030-12-25, compares against 2030-12-24 and
                // 2030-12-26 and is included.
                cTime a = ( v.everyStartYear == false ) ? v.StartTime : v.getStartTime( time.Year );
                cTime b = ( v.everyEndYear   == false ) ? v.EndTime   : v.getEndTime  ( time.Year );

                // The window is half-open: an event is active from its start inclusive up to its
                // end exclusive, compared through the Time values.
                if (a.Time <= time.Time && time.Time < b.Time)
                {
                    list.Add(v);
                }
            }

            cComparerSkinEventData c = new cComparerSkinEventData();
            // List.Sort is not stable, so events with equal Priority may come back in any order.
            list.Sort(c);

            return list.ToArray();
        }

        /// <summary>
        /// 指定された時刻においてくのいちのスキンデータを取得します.
        /// </summary>
        /// <param name="time">指定された時刻です.</param>
        /// <param name="kunoichi">くのいちです.</param>
        /// <returns>くのいちスキンデータです.</returns>
        public cKunoichiSkinData GetKunoichiSkinDataFromTime(cTime time, eKunoichi kunoichi)
        {
            // Walks events from highest priority and, for each one, scans every kunoichi skin. A
            // higher-priority event therefore wins even if a lower one also has a skin for this
            // kunoichi. Returns null when no active event has a match.
            cSkinEventData[] array = GetEnableSkinEvents(time);

            if (array != null)
            {
                foreach (cSkinEventData v in array)
                {
                    foreach (cKunoichiSkinData vv in this.m_KunoichiSkinData.Values)
                    {
                        if (vv.Event == v.ID && vv.Kunoichi == kunoichi)
                        {
                            return vv;
                        }
                    }
                }
            }

            return null;
        }
        
        /// <summary>
        /// 指定された時刻においてこまいぬのスキンデータを取得します.
        /// </summary>
        /// <param name="time">指定された時刻です.</param>
        /// <returns>こまいぬスキンデータです.</returns>
        public cKomainuSkinData GetKomainuSkinDataFromTime(cTime time)
        {
            // For each event in priority order, List.Find returns the first komainu skin in load
            // order that shares the event ID.
            cSkinEventData[] array = GetEnableSkinEvents( time );

            if (array != null)
            {
                foreach (cSkinEventData v in array)
                {
                    cKomainuSkinData a =
                        this.m_KomainuSkinData.Find
                        (
                            delegate(cKomainuSkinData x)
                            {
                                return ( x.Event == v.ID );
                            }
                        );
                    if ( a != null )
                    {
                        return a;
                    }
                }
            }

            return null;
        }
        
        /// <summary>
        /// 指定された時刻においてUIのスキンデータを取得します.
        /// </summary>
        /// <param name="time">指定された時刻です.</param>
        /// <param name="Identifier">識別子です.</param>
        /// <returns>UIスキンデータです.</returns>
        public cUISkinData GetUISkinDataFromTime(cTime time, string Identifier)
        {
            // A UI skin must match both the event ID and the Identifier, compared by string
            // equality.
            cSkinEventData[] array = GetEnableSkinEvents( time );

            if (array != null)
            {
                foreach (cSkinEventData v in array)
                {
                    cUISkinData a = 
                        m_UISkinData.Find
                        (
                            delegate(cUISkinData x)
                            {
                                return ( x.Event == v.ID && x.Identifier == Identifier );
                            }
                        );
                    if ( a != null )
                    {
                        return a;
                    }
                }
            }

            return null;
        }
        
        /// <summary>
        /// 指定された時刻においてBGMのスキンデータを取得します.
        /// </summary>
        /// <param name="time">指定された時刻です.</param>
        /// <param name="Identifier">識別子です.</param>
        /// <returns>BGMスキンデータです.</returns>
        public cBGMSkinData GetBGMSkinDataFromTime(cTime time, string Identifier)
        {
            // Same search as the UI lookup, against the BGM skins and their Identifier.
            cSkinEventData[] array = GetEnableSkinEvents( time );

            if (array != null)
            {
                foreach (cSkinEventData v in array)
                {
                    cBGMSkinData a = 
                        m_BGMSkinData.Find
                        (
                            delegate(cBGMSkinData x)
                            {
                                return ( x.Event == v.ID && x.Identifier == Identifier );
                            }
                        );
                    if ( a != null )
                    {
                        return a;
                    }
                }
            }

            return null;
        }
        
        /// <summary>
        /// 指定された時刻においてKunoichiVoiceのスキンデータを取得します.
        /// </summary>
        /// <param name="time">指定された時刻です.</param>
        /// <param name="Identifier">識別子です.</param>
        /// <param name="kunoichi">くのいちです.</param>
        /// <returns>くのいちボイススキンデータです.</returns>
        public cKunoichiVoiceSkinData GetKunoichiVoiceSkinDataFromTime(cTime time, string Identifier, eKunoichi kunoichi)
        {
            // A voice skin must match the event ID, the kunoichi and the Identifier all at once.
            cSkinEventData[] array = GetEnableSkinEvents( time );

            if (array != null)
            {
                foreach (cSkinEventData v in array)
                {
                    cKunoichiVoiceSkinData a = 
                        m_KunoichiVoiceSkinData.Find
                        (
                            delegate(cKunoichiVoiceSkinData x)
                            {
                                return ( x.Event == v.ID && x.Kunoichi == kunoichi && x.Identifier == Identifier );
                            }
                        );
                    if ( a != null )
                    {
                        return a;
                    }
                }
            }

            return null;
        }
        
        /// <summary>
        /// 指定された時刻においてHomeMainActorのスキンデータを取得します.
        /// </summary>
        /// <param name="time">指定された時刻です.</param>
        /// <returns>HomeMainActorスキンデータです.</returns>
        public cHomeMainActorSkinData GetHomeMainActorSkinDataFromTime(cTime time)
        {
            // Matches on the event ID only, like the komainu lookup.
            cSkinEventData[] array = GetEnableSkinEvents( time );

            if (array != null)
            {
                foreach (cSkinEventData v in array)
                {
                    cHomeMainActorSkinData a =
                        this.m_HomeMainActorSkinData.Find
                        (
                            delegate(cHomeMainActorSkinData x)
                            {
                                return ( x.Event == v.ID );
                            }
                        );
                    if ( a != null )
                    {
                        return a;
                    }
                }
            }

            return null;
        }
        
        /// <summary>
        /// データを読み込みます.
        /// </summary>
        /// <param name="reader">ぼくのマイリーダーよ.</param>
        public void load(cBinaryReader reader)
        {
            // The kunoichi section has no count and is always exactly 100 records, with the slot
            // index as its ID. Disabled slots are still read so the stream stays aligned. It
            // expects empty tables: an enabled slot already present would make Dictionary.Add
            // throw.
            for (uint i = 0; i < 100; i++)
            {
                cKunoichiSkinData v = new cKunoichiSkinData();
                v.load((eKunoichiSkin)i, reader);
                if (v.Enable)
                {
                    m_KunoichiSkinData.Add((eKunoichiSkin)i, v);
                }
            }
            
            // Every later section starts with a uint count. Item IDs are their positions within
            // the section, counting disabled entries too.
            uint Count = reader.getUInt();
            for (uint i = 0; i < Count; i++)
            {
                cKomainuSkinData v = new cKomainuSkinData();
                v.load(i, reader);
                if ( v.Enable )
                {
                    m_KomainuSkinData.Add( v );
                }
            }
            
            Count = reader.getUInt();
            for (uint i = 0; i < Count; i++)
            {
                cUISkinData v = new cUISkinData();
                v.load(i, reader);
                if ( v.Enable )
                {
                    m_UISkinData.Add( v );
                }
            }
            
            Count = reader.getUInt();
            for (uint i = 0; i < Count; i++)
            {
                cBGMSkinData v = new cBGMSkinData();
                v.load(i, reader);
                if ( v.Enable )
                {
                    m_BGMSkinData.Add( v );
                }
            }
            
            Count = reader.getUInt();
            for (uint i = 0; i < Count; i++)
            {
                cKunoichiVoiceSkinData v = new cKunoichiVoiceSkinData();
                v.load(i, reader);
                if ( v.Enable )
                {
                    m_KunoichiVoiceSkinData.Add( v );
                }
            }

            Count = reader.getUInt();
            for (uint i = 0; i < Count; i++)
            {
                cHomeMainActorSkinData v = new cHomeMainActorSkinData();
                v.load(i, reader);
                if ( v.Enable )
                {
                    m_HomeMainActorSkinData.Add( v );
                }
            }
            
            // Events come last in the stream. They are what link the skin tables above to time
            // windows, through the skin items' Event field.
            Count = reader.getUInt();
            for (uint i = 0; i < Count; i++)
            {
                cSkinEventData v = new cSkinEventData();
                v.load(reader);
                if ( v.Enable )
                {
                    // Dictionary.Add throws ArgumentException if two enabled events share an ID.
                    m_SkinEventData.Add( v.ID, v );
                }
            }
        }
    }
}

#endregion
