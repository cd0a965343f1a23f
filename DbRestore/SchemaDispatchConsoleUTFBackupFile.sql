-- Base schema of DispatchConsoleUTF (schema version 1000), loaded by DbRestore (DBUpgrade.DatabaseEngine)
-- into an empty database. Upgrade steps 1001-1025 and 2001-2013 carry it to schema version 2013
-- (BackupLogs, LogsBackup, MapColorSettings, OnDemandLocationMembers, the LocalGroupMembers key,
-- IsCamped, IsGroup, GroupName, DeliveryReport and the wider columns come from those steps).

CREATE TABLE "DispatcherInfo" (
    "DispatcherID" serial PRIMARY KEY,
    "DispatcherMDN" character varying,
    "DispatcherDisplayName" character varying,
    "LastMapCenterLat" character varying,
    "LastMapCenteLong" character varying,
    "LastMapZoom" integer,
    "DispatcherVersion" character varying,
    "PresenceStatus" character varying,
    "HardwareID" character varying
);

CREATE TABLE "DispatcherSettings" (
    "ParamName" character varying PRIMARY KEY,
    "ParamValue" character varying,
    "ParamDescription" character varying
);

CREATE TABLE "Actions" (
    "EventID" integer PRIMARY KEY,
    "ActionName" character varying NOT NULL
);

CREATE TABLE "AUDIT" (
    "AuditID" integer PRIMARY KEY,
    "DispatcherID" integer,
    "EventID" integer,
    "Status" character varying,
    "Timestamp" timestamp without time zone,
    "Message" character varying,
    "TransactionKey" bigint,
    "DispatcherUserName" character varying
);

CREATE TABLE "WindowsUserDetails" (
    "WindowsUserID" serial PRIMARY KEY,
    "DispatcherID" integer,
    "WindowsUserName" character varying,
    "LoginTime" timestamp without time zone,
    "LogoutTime" timestamp without time zone
);

CREATE TABLE "ContactTable" (
    "ContactMDN" character varying PRIMARY KEY,
    "IsActivated" integer,
    "DisplayName" character varying,
    "GPSStatus" integer,
    "PresenceStatus" integer,
    "LastValidlatitude" character varying,
    "LastValidLongitude" character varying,
    "LastGPSTime" timestamp without time zone,
    "DispatcherID" integer
);

CREATE TABLE "LocationData" (
    "ContactMDN" character varying,
    "ContactDisplayName" character varying,
    "LATITUDE" character varying,
    "LONGITUDE" character varying,
    "LocTimeStamp" timestamp without time zone,
    "MCC" integer,
    "MNC" integer,
    "LAC" integer,
    "CellID" integer,
    "PresenceStatus" character varying,
    "DispatcherID" integer
);

CREATE TABLE "Alerts" (
    "AlertID" bigint PRIMARY KEY,
    "AlertType" integer,
    "IsIncoming" boolean,
    "PeerMDN" character varying,
    "PeerName" character varying,
    "DispatcherID" integer,
    "ActionStatus" integer,
    "IsHistory" boolean,
    "AlertTimeStamp" timestamp without time zone
);

CREATE TABLE "CallLogs" (
    "LegID" integer,
    "DispatcherID" integer,
    "CallTimeStamp" timestamp without time zone,
    "SessionID" character varying,
    "IsIncoming" boolean,
    "PeerName" character varying,
    "PeerMDN" character varying,
    "CallDuration" double precision,
    "CallStatus" integer,
    "CallType" integer,
    "CDEGroupID" character varying,
    "CallIndex" bigint
);

CREATE TABLE "CallNotifications" (
    "CallNotificationID" bigint,
    "PeerName" character varying,
    "PeerMDN" character varying,
    "CallType" integer,
    "CallTimeStamp" timestamp without time zone,
    "CallDuration" double precision,
    "SessionID" character varying,
    "CallStatus" integer,
    "CDEGroupID" character varying,
    "ActionStatus" integer,
    "IsExpired" boolean,
    "DispatcherID" integer,
    "IsIncoming" boolean
);

CREATE TABLE "CallRecordings" (
    "CallIndex" bigint,
    "RecorderID" integer,
    "StartTimeStamp" timestamp without time zone,
    "EndTimeStamp" timestamp without time zone,
    "RecordingFileName" character varying,
    "RecordingContent" bytea
);

CREATE TABLE "MonitoredGroups" (
    "DispatcherID" integer,
    "CDEGroupID" character varying,
    "GroupType" integer,
    "PositionIndex" integer PRIMARY KEY,
    "CallNotificationID" bigint,
    "CallIndex" bigint,
    "GroupDisplayName" character varying
);

CREATE TABLE "LastMapMembers" (
    "DispatcherID" integer,
    "MemberMDN" character varying
);

CREATE TABLE "LocalGroup" (
    "ADGroupID" bigint PRIMARY KEY,
    "ADGroupName" character varying,
    "DispatcherID" integer,
    "GroupState" integer
);

CREATE TABLE "LocalGroupMembers" (
    "ADGroupID" bigint,
    "GroupMember" character varying,
    "MemberDisplayName" character varying
);
