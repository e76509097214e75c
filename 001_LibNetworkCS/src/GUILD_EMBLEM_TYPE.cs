// GUILD_EMBLEM_TYPE is the name NetworkMgr gives the one-byte GuildEmblemType.
global using GUILD_EMBLEM_TYPE = GuildEmblemType;
