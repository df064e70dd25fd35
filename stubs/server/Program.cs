// Stands in for the game's online server (galaxy login and player records), on 127.0.0.1:7982.
// Requests come through HTTP_PROXY in absolute form; Kestrel routes them by path. Accounts are kept in the
// JSON file GAME_SERVER_DATA names, else in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;

// Each route finds or creates the account named by the username query and applies any display name
// given; updateplayer also applies any integer fields given. Both routes then rewrite the whole
// data file, all under one lock.
string dataFile = Environment.GetEnvironmentVariable("GAME_SERVER_DATA");
JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true };
Dictionary<string, Account> accounts = !string.IsNullOrEmpty(dataFile) && File.Exists(dataFile)
    ? JsonSerializer.Deserialize<Dictionary<string, Account>>(File.ReadAllText(dataFile), json)
    : new Dictionary<string, Account>();
object gate = new object();

Account Get(HttpRequest req)
{
    string name = req.Query["username"];
    if (!accounts.TryGetValue(name ?? "", out Account a))
    {
        a = accounts[name ?? ""] = new Account { username = name ?? "" };
    }
    string display = req.Query["displayname"];
    if (!string.IsNullOrEmpty(display)) a.displayname = display;
    return a;
}

void Save()
{
    if (!string.IsNullOrEmpty(dataFile)) File.WriteAllText(dataFile, JsonSerializer.Serialize(accounts, json));
}

int Num(HttpRequest req, string key, int old)
{
    return int.TryParse(req.Query[key], out int v) ? v : old;
}

WebApplicationBuilder builder = WebApplication.CreateBuilder(args);
WebApplication app = builder.Build();

app.MapGet("/galaxy/login", (HttpRequest req) =>
{
    lock (gate)
    {
        Account a = Get(req);
        Save();
        return Results.Text(JsonSerializer.Serialize(a, json), "application/json");
    }
});

app.MapGet("/galaxy/updateplayer", (HttpRequest req) =>
{
    lock (gate)
    {
        Account a = Get(req);
        a.money = Num(req, "money", a.money);
        a.win = Num(req, "win", a.win);
        a.lose = Num(req, "lose", a.lose);
        a.lelvel = Num(req, "level", a.lelvel);
        Save();
        return Results.Text(JsonSerializer.Serialize(a, json), "application/json");
    }
});

app.Run("http://127.0.0.1:7982");

class Account
{
    public string username = "";
    public string displayname = "";
    public int money, win, lose, lelvel, crystal, coin;
}
