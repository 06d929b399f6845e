/*
 * Supplies System.Text.Json metadata for three gateway payload types: ban data, the banned user
 * and emoji updates. Each type has a cached public type-info property, a Create_ method that
 * builds the info from property and constructor-parameter metadata, and a serialize handler that
 * writes the JSON directly. The public properties read through Options.GetTypeInfo, which reaches
 * the Create_ methods only through the nested resolver, so that resolver must sit in the options'
 * resolver chain. Outside the runtime-converter path, objects are built only through their
 * constructors, since every property setter throws.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using Pelrivio.Dto.Guilds.Emoji;
using Pelrivio.Gateway.Model.Data.Guild;

namespace Pelrivio.Gateway.Model;

public partial class GatewayJsonContext : JsonSerializerContext
{
    /// <remarks>
    /// Defined for non-generic runtime type <see cref="global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanData"/>.
    /// </remarks>
    public JsonTypeInfo<global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanData> GatewayBanData
    {
        // Caches the info in _GatewayBanData on first read. Options.GetTypeInfo resolves it
        // through the options' resolver chain, which reaches Create_GatewayBanData only through
        // HandWrittenResolver. The cast assumes the chain returned info for exactly this type.
        get => _GatewayBanData ??= (JsonTypeInfo<global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanData>)Options.GetTypeInfo(typeof(global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanData));
    }
    /// <summary>
    /// Builds metadata for the ban payload. If the helper yields type info from a converter
    /// registered at run time, that info is kept and the object metadata below is skipped. In both
    /// cases the context is then stamped as the originating resolver.
    /// </summary>
    private JsonTypeInfo<global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanData> Create_GatewayBanData(global::System.Text.Json.JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanData>(options, out JsonTypeInfo<global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanData> jsonTypeInfo))
        {
            var objectInfo = new JsonObjectInfoValues<global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanData>
            {
                // With no parameterless creator, deserialization must go through the constructor.
                // args arrives in the Position order from GatewayBanDataCtorParamInit, so args[0]
                // is the guild id and args[1] the user. The property initializer ignores its own
                // argument and uses the options captured from this call. The attribute provider
                // asks reflection for the constructor with exactly that two-type signature.
                ObjectCreator = null,
                ObjectWithParameterizedConstructorCreator = static args => new global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanData((global::Pelrivio.Core.Types.Snowflake)args[0],(global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser)args[1]),
                PropertyMetadataInitializer = _ => GatewayBanDataPropInit(options),
                ConstructorParameterMetadataInitializer = GatewayBanDataCtorParamInit,
                ConstructorAttributeProviderFactory = static () => typeof(global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanData).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, [typeof(global::Pelrivio.Core.Types.Snowflake), typeof(global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser)], modifiers: null),
                SerializeHandler = GatewayBanDataSerializeHandler
            };
            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanData>(options, objectInfo);
            // A null NumberHandling fixes nothing for this type, so number handling is left to the
            // options.
            jsonTypeInfo.NumberHandling = default(JsonNumberHandling?);
        }
        // Runs on both the converter path and the metadata path, so every info returned here names
        // this context as its source.
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }
    /// <summary>
    /// Returns metadata for GuildId and User, in that order. PropertyName holds the CLR name and
    /// JsonPropertyName is null, so on this path the JSON name comes from the options' naming
    /// policy, if one is set.
    /// </summary>
    private static JsonPropertyInfo[] GatewayBanDataPropInit(global::System.Text.Json.JsonSerializerOptions options)
    {
        var properties = new JsonPropertyInfo[2];
        var info0 = new JsonPropertyInfoValues<global::Pelrivio.Core.Types.Snowflake>()
        {
            // Both setters throw because the properties are init-only. Values reach the object
            // instead through the constructor arguments that share the property names. A null
            // Converter leaves the choice of converter to the options. The attribute provider is
            // looked up by reflection only when it is asked for.
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanData),
            Converter = null,
            Getter = static obj => ((global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanData)obj).GuildId,
            Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
            IgnoreCondition = default(JsonIgnoreCondition?),
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "GuildId",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanData).GetProperty("GuildId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(global::Pelrivio.Core.Types.Snowflake), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
        };

        // CreatePropertyInfo turns the plain values into a JsonPropertyInfo bound to these
        // options. Slot 0 must stay GuildId to keep the declared order.
        properties[0] = JsonMetadataServices.CreatePropertyInfo<global::Pelrivio.Core.Types.Snowflake>(options, info0);
        var info1 = new JsonPropertyInfoValues<global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser>()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanData),
            Converter = null,
            Getter = static obj => ((global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanData)obj).User,
            Setter = static (obj,value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
            IgnoreCondition = default(JsonIgnoreCondition?),
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "User",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanData).GetProperty("User", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
        };

        properties[1] = JsonMetadataServices.CreatePropertyInfo<global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser>(options, info1);
        // Marks User as non-nullable for both reading and writing, so options that respect
        // nullable annotations treat a null User as an error rather than passing it through.
        properties[1].IsGetNullable = false;
        properties[1].IsSetNullable = false;
        return properties;
    }
    

    /// <summary>
    /// Writes the ban as an object with the PropName_guild_id key and then, only when a user is
    /// present, the PropName_user key. A null ban becomes a JSON null rather than an empty object.
    /// </summary>
    private void GatewayBanDataSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanData? value)
    {
        if (value is null)
        {
            writer.WriteNullValue();
            return;
        }
        writer.WriteStartObject();
        writer.WritePropertyName(PropName_guild_id);
        // The guild id goes through the context's Snowflake type info and is written
        // unconditionally, unlike User below.
        JsonSerializer.Serialize(writer, value.GuildId, Snowflake);
        {
            // A null User leaves the key out altogether, so the object then holds only the guild
            // id.
            var __value = value.User;
            if(__value is not null)
            {
                writer.WritePropertyName(PropName_user);
                // Calls the user handler directly rather than going through JsonSerializer,
                // nesting an object with the PropName_id key inside this one. The null check above
                // means the handler's null branch is never reached from here.
                GatewayBanUserSerializeHandler(writer, __value);
            }
        }
        writer.WriteEndObject();
    }
    
    /// <summary>
    /// Names and positions must agree with the constructor signature and the args indices in
    /// Create_GatewayBanData. Position 0 feeds args[0] (the guild id) and Position 1 feeds args[1]
    /// (the user). The names are what tie each parameter to its property.
    /// </summary>
    private static JsonParameterInfoValues[] GatewayBanDataCtorParamInit() => new JsonParameterInfoValues[]
    {
        new JsonParameterInfoValues
        {
            Name = "GuildId",
            ParameterType = typeof(global::Pelrivio.Core.Types.Snowflake),
            Position = 0,
            HasDefaultValue = false,
            DefaultValue = null,
            IsNullable = false
        },
        new JsonParameterInfoValues
        {
            Name = "User",
            ParameterType = typeof(global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser),
            Position = 1,
            HasDefaultValue = false,
            DefaultValue = default(global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser),
            IsNullable = false
        }
    };

    /// <remarks>
    /// Defined for non-generic runtime type <see cref="global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser"/>.
    /// </remarks>
    public JsonTypeInfo<global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser> GatewayBanUser
    {
        // Same lazy caching as GatewayBanData, stored in _GatewayBanUser and resolved through the
        // same resolver chain.
        get => _GatewayBanUser ??= (JsonTypeInfo<global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser>)Options.GetTypeInfo(typeof(global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser));
    }
    /// <summary>
    /// Mirrors Create_GatewayBanData, but for a one-argument constructor that takes only the user's
    /// Snowflake id.
    /// </summary>
    private JsonTypeInfo<global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser> Create_GatewayBanUser(global::System.Text.Json.JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser>(options, out JsonTypeInfo<global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser> jsonTypeInfo))
        {
            var objectInfo = new JsonObjectInfoValues<global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser>
            {
                // args[0] is the Id value, as declared by GatewayBanUserCtorParamInit. There is no
                // other argument to map.
                ObjectCreator = null,
                ObjectWithParameterizedConstructorCreator = static args => new global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser((global::Pelrivio.Core.Types.Snowflake)args[0]),
                PropertyMetadataInitializer = _ => GatewayBanUserPropInit(options),
                ConstructorParameterMetadataInitializer = GatewayBanUserCtorParamInit,
                ConstructorAttributeProviderFactory = static () => typeof(global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, [typeof(global::Pelrivio.Core.Types.Snowflake)], modifiers: null),
                SerializeHandler = GatewayBanUserSerializeHandler
            };
            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser>(options, objectInfo);
            jsonTypeInfo.NumberHandling = default(JsonNumberHandling?);
        }
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }
    /// <summary>
    /// A single property, Id, which is also the only constructor parameter. Its setter throws for
    /// the same init-only reason as the ban's properties.
    /// </summary>
    private static JsonPropertyInfo[] GatewayBanUserPropInit(global::System.Text.Json.JsonSerializerOptions options)
    {
        var properties = new JsonPropertyInfo[1];
        var info0 = new JsonPropertyInfoValues<global::Pelrivio.Core.Types.Snowflake>()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser),
            Converter = null,
            Getter = static obj => ((global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser)obj).Id,
            Setter = static (obj, value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
            IgnoreCondition = default(JsonIgnoreCondition?),
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "Id",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser).GetProperty("Id", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(global::Pelrivio.Core.Types.Snowflake), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
        };

        properties[0] = JsonMetadataServices.CreatePropertyInfo<global::Pelrivio.Core.Types.Snowflake>(options, info0);
        return properties;
    }

    /// <summary>
    /// Writes an object with the PropName_id key holding the Snowflake, or a JSON null for a null
    /// user. It serves both as this type's own handler and as the inline writer inside the ban
    /// handler.
    /// </summary>
    private void GatewayBanUserSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser? value)
    {
        if (value is null)
        {
            writer.WriteNullValue();
            return;
        }
        writer.WriteStartObject();
        writer.WritePropertyName(PropName_id);
        JsonSerializer.Serialize(writer, value.Id, Snowflake);
        writer.WriteEndObject();
    }
    
    /// <summary>
    /// Name Id and Position 0 must match the constructor's single parameter and the args[0] cast in
    /// Create_GatewayBanUser.
    /// </summary>
    private static JsonParameterInfoValues[] GatewayBanUserCtorParamInit() => new JsonParameterInfoValues[]
    {
        new JsonParameterInfoValues
        {
            Name = "Id",
            ParameterType = typeof(global::Pelrivio.Core.Types.Snowflake),
            Position = 0,
            HasDefaultValue = false,
            DefaultValue = null,
            IsNullable = false
        }
    };

    /// <remarks>
    /// Defined for non-generic runtime type <see cref="Data.Guild.GatewayEmojiUpdate"/>.
    /// </remarks>
    public JsonTypeInfo<GatewayEmojiUpdate> GatewayEmojiUpdate
    {
        // Same lazy caching, in _GatewayEmojiUpdate. The short type names here resolve to the same
        // Data.Guild type as the fully qualified ones elsewhere.
        get => _GatewayEmojiUpdate ??= (JsonTypeInfo<GatewayEmojiUpdate>)Options.GetTypeInfo(typeof(Data.Guild.GatewayEmojiUpdate));
    }
    /// <summary>
    /// Follows the same pattern as the ban types. Because args[1] is cast to GuildEmojiResponse[],
    /// the Emojis JSON value must deserialize to that array type.
    /// </summary>
    private JsonTypeInfo<GatewayEmojiUpdate> Create_GatewayEmojiUpdate(global::System.Text.Json.JsonSerializerOptions options)
    {
        if (!TryGetTypeInfoForRuntimeCustomConverter<GatewayEmojiUpdate>(options, out JsonTypeInfo<global::Pelrivio.Gateway.Model.Data.Guild.GatewayEmojiUpdate> jsonTypeInfo))
        {
            var objectInfo = new JsonObjectInfoValues<global::Pelrivio.Gateway.Model.Data.Guild.GatewayEmojiUpdate>
            {
                // The args order comes from GatewayEmojiUpdateCtorParamInit: index 0 is the guild
                // id and index 1 the emoji array, matching the reflected constructor signature.
                ObjectCreator = null,
                ObjectWithParameterizedConstructorCreator = static args => new Data.Guild.GatewayEmojiUpdate((global::Pelrivio.Core.Types.Snowflake)args[0], (global::Pelrivio.Dto.Guilds.Emoji.GuildEmojiResponse[])args[1]),
                PropertyMetadataInitializer = _ => GatewayEmojiUpdatePropInit(options),
                ConstructorParameterMetadataInitializer = GatewayEmojiUpdateCtorParamInit,
                ConstructorAttributeProviderFactory = static () => typeof(Data.Guild.GatewayEmojiUpdate).GetConstructor(global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, [typeof(global::Pelrivio.Core.Types.Snowflake), typeof(GuildEmojiResponse[])], modifiers: null),
                SerializeHandler = GatewayEmojiUpdateSerializeHandler
            };
            jsonTypeInfo = JsonMetadataServices.CreateObjectInfo<global::Pelrivio.Gateway.Model.Data.Guild.GatewayEmojiUpdate>(options, objectInfo);
            jsonTypeInfo.NumberHandling = default(JsonNumberHandling?);
        }
        jsonTypeInfo.OriginatingResolver = this;
        return jsonTypeInfo;
    }
    /// <summary>
    /// Declares GuildId, then Emojis. Each has a throwing setter, since values arrive through the
    /// constructor.
    /// </summary>
    private static JsonPropertyInfo[] GatewayEmojiUpdatePropInit(global::System.Text.Json.JsonSerializerOptions options)
    {
        var properties = new JsonPropertyInfo[2];
        var info0 = new JsonPropertyInfoValues<Core.Types.Snowflake>()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Data.Guild.GatewayEmojiUpdate),
            Converter = null,
            Getter = static obj => ((global::Pelrivio.Gateway.Model.Data.Guild.GatewayEmojiUpdate)obj).GuildId,
            Setter = static (obj,value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
            IgnoreCondition = default(JsonIgnoreCondition?),
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "GuildId",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(Data.Guild.GatewayEmojiUpdate).GetProperty("GuildId", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(Core.Types.Snowflake), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
        };

        properties[0] = JsonMetadataServices.CreatePropertyInfo<Core.Types.Snowflake>(options, info0);
        var info1 = new JsonPropertyInfoValues<GuildEmojiResponse[]>()
        {
            IsProperty = true,
            IsPublic = true,
            IsVirtual = false,
            DeclaringType = typeof(Data.Guild.GatewayEmojiUpdate),
            Converter = null,
            Getter = static obj => ((global::Pelrivio.Gateway.Model.Data.Guild.GatewayEmojiUpdate)obj).Emojis,
            Setter = static (obj,value) => throw new global::System.InvalidOperationException("Setting init-only properties is not supported in source generation mode."),
            IgnoreCondition = default(JsonIgnoreCondition?),
            HasJsonInclude = false,
            IsExtensionData = false,
            NumberHandling = default(JsonNumberHandling?),
            PropertyName = "Emojis",
            JsonPropertyName = null,
            AttributeProviderFactory = static () => typeof(Data.Guild.GatewayEmojiUpdate).GetProperty("Emojis", global::System.Reflection.BindingFlags.Public | global::System.Reflection.BindingFlags.NonPublic | global::System.Reflection.BindingFlags.Instance, binder: null, returnType: typeof(GuildEmojiResponse[]), types: global::System.Array.Empty<global::System.Type>(), modifiers: null),
        };

        // The array property's converter is left to the options, the same as for the Snowflake
        // property.
        properties[1] = JsonMetadataServices.CreatePropertyInfo<GuildEmojiResponse[]>(options, info1);
        // The array is marked non-nullable for get and set, as User is for a ban.
        properties[1].IsGetNullable = false;
        properties[1].IsSetNullable = false;
        return properties;
    }

    /// <summary>
    /// Backing caches for the three public type-info properties. Each stays null until its getter
    /// first runs.
    /// </summary>
    private JsonTypeInfo<global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanData>? _GatewayBanData;
    private JsonTypeInfo<global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser>? _GatewayBanUser;
    private JsonTypeInfo<global::Pelrivio.Gateway.Model.Data.Guild.GatewayEmojiUpdate>? _GatewayEmojiUpdate;

    /// <summary>
    /// Keys are emitted in a fixed order: guild id first, then emojis.
    /// </summary>
    private void GatewayEmojiUpdateSerializeHandler(global::System.Text.Json.Utf8JsonWriter writer, global::Pelrivio.Gateway.Model.Data.Guild.GatewayEmojiUpdate? value)
    {
        // A null update becomes JSON null. Otherwise the guild id is always written before the
        // optional emojis array.
        if (value is null)
        {
            writer.WriteNullValue();
            return;
        }
        writer.WriteStartObject();
        writer.WritePropertyName(PropName_guild_id);
        JsonSerializer.Serialize(writer, value.GuildId, Snowflake);
        {
            var __value = value.Emojis;
            // As with a ban's user, null emojis are left out rather than written as null.
            if(__value is not null)
            {
                writer.WritePropertyName(PropName_emojis);
                // The array goes through the context's GuildEmojiResponseArray type info, which
                // governs how each element is written.
                JsonSerializer.Serialize(writer, __value, GuildEmojiResponseArray);
            }
        }
        writer.WriteEndObject();
    }

    /// <summary>
    /// Positions 0 and 1 match the constructor's (Snowflake, GuildEmojiResponse[]) order and the
    /// args casts in Create_GatewayEmojiUpdate.
    /// </summary>
    private static JsonParameterInfoValues[] GatewayEmojiUpdateCtorParamInit() => new JsonParameterInfoValues[]
    {
        new JsonParameterInfoValues
        {
            Name = "GuildId",
            ParameterType = typeof(global::Pelrivio.Core.Types.Snowflake),
            Position = 0,
            HasDefaultValue = false,
            DefaultValue = null,
            IsNullable = false
        },
        new JsonParameterInfoValues
        {
            Name = "Emojis",
            ParameterType = typeof(global::Pelrivio.Dto.Guilds.Emoji.GuildEmojiResponse[]),
            Position = 1,
            HasDefaultValue = false,
            DefaultValue = null,
            IsNullable = false
        }
    };

    /// <summary>
    /// Resolves the three types above through their Create_ methods. It goes in a
    /// TypeInfoResolverChain after this context, which does not list them.
    /// </summary>
    public IJsonTypeInfoResolver HandWrittenTypeInfoResolver => new HandWrittenResolver(this);

    /// <summary>
    /// Captures the context so it can call the context's private Create_ methods, which a nested
    /// class is allowed to reach.
    /// </summary>
    private sealed class HandWrittenResolver(GatewayJsonContext context) : IJsonTypeInfoResolver
    {
        /// <summary>
        /// Matches on the exact type only, so derived types fall through. For example,
        /// typeof(GatewayBanUser) leads to Create_GatewayBanUser(options), which builds a new
        /// JsonTypeInfo from the options passed in. Returning null for any other type lets the next
        /// resolver in the chain answer.
        /// </summary>
        public JsonTypeInfo? GetTypeInfo(global::System.Type type, global::System.Text.Json.JsonSerializerOptions options)
        {
            if (type == typeof(global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanData))
                return context.Create_GatewayBanData(options);
            if (type == typeof(global::Pelrivio.Gateway.Model.Data.Guild.GatewayBanUser))
                return context.Create_GatewayBanUser(options);
            if (type == typeof(global::Pelrivio.Gateway.Model.Data.Guild.GatewayEmojiUpdate))
                return context.Create_GatewayEmojiUpdate(options);
            return null;
        }
    }
}
