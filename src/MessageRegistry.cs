/*
 * Builds a two-way map between packed 32-bit message ids and Thrift message classes, using
 * reflection when the singleton is constructed. Each module's constants class supplies a namespace
 * and a moduleId. Each member of that namespace's MessageType enum is paired with the class of the
 * same name. MessageFactory uses classToEnum when sending and enumToClass when receiving.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

using Thrift.Protocol;

using TaltaDor.DataModel;
using TaltaDor.Profile;
using TaltaDor.Division;
using TaltaDor.Game;
using TaltaDor.Clock;
using TaltaDor.Debug;
using TaltaDor.Matchmaking;
using TaltaDor.UdpHandshake;
using TaltaDor.Gacha;
using TaltaDor.Lobby;
using TaltaDor.DailyLoginBonus;
using TaltaDor.FriendsMatchmaking;
using TaltaDor.XpRewards;

public class MessageRegistry : Singleton<MessageRegistry> {
    public Dictionary<int, Type> enumToClass = new Dictionary<int, Type>();
    public Dictionary<Type, int> classToEnum = new Dictionary<Type, int>();

    public struct Message {
        public int moduleId; // Not truly module ID, but used to identify category
        public int messageType;
        public TBase body;
    }

    private MessageRegistry() {
        RegisterModule(typeof(DataModelConstants));
        RegisterModule(typeof(ProfileConstants));
        RegisterModule(typeof(DivisionConstants));
        RegisterModule(typeof(GameConstants));
        RegisterModule(typeof(ClockConstants));
        RegisterModule(typeof(DebugConstants));
        RegisterModule(typeof(MatchmakingConstants));
        RegisterModule(typeof(UdpHandshakeConstants));
        RegisterModule(typeof(GachaConstants));
        RegisterModule(typeof(LobbyConstants));
        RegisterModule(typeof(DailyLoginBonusConstants));
        RegisterModule(typeof(FriendsMatchmakingConstants));
        RegisterModule(typeof(XpRewardsConstants));
    }

    private void RegisterModule(Type constantsClass) {
        // Where the module's thrift classes live
        string fullConstantsName = constantsClass.FullName;
        // Drops the last segment of the full name; for example, A.B.XConstants gives the namespace
        // A.B.
        string moduleNamespace = fullConstantsName.Substring(0, fullConstantsName.LastIndexOf("."));
        // moduleId is read as a static field, hence the null target.
        int moduleId = (int)constantsClass.GetField("moduleId").GetValue(null);

        Log.Debug(fullConstantsName + " moduleId: " + moduleId);
        
        // moduleId must fit in 16 bits and each message type in 8, so the packed id below cannot
        // overlap another module's.
        BridaFen.Assert.True((moduleId & 0xffff) == moduleId);

        Type messages = Type.GetType(moduleNamespace + ".MessageType");

        foreach (FieldInfo enumValueField in messages.GetFields()) {
            // Every enum exposes its backing instance field value__ through GetFields, and it is
            // not a message.
            if (enumValueField.Name.Equals("value__")) {
                continue;
            }

            int messageType = (int)enumValueField.GetValue(null);
            BridaFen.Assert.True((messageType & 0xff) == messageType);

            // For example, module 2 and type 7 give (2 << 16) + 7 = 131079.
            int messageId = (moduleId << 16) + messageType;

            Type messageClass = Type.GetType(moduleNamespace + "." + enumValueField.Name);

            BridaFen.Assert.True(!enumToClass.ContainsKey(messageId));
            enumToClass[messageId] = messageClass;
            classToEnum[messageClass] = messageId;
        }
    }
}
