// The localisation keys the processors and extensions look up are the TextResources keys.
global using LocalisationKeysConstants = CybeTra.Core.Common.Strings.TextResources;
