-- The Globe database's MediaUsage table, written by MediaDataUsageReceiver through GlobeContext.
CREATE TABLE IF NOT EXISTS MediaUsage (
    SessionId varchar(256),
    "user" varchar(256),
    Timestamp timestamptz NOT NULL,
    Keyword varchar(256),
    MediaAction varchar(256),
    MediaArtist varchar(256),
    MediaISRC varchar(256),
    MediaProductID varchar(256),
    MediaTitle varchar(256),
    MediaVersionTitle varchar(256)
);
