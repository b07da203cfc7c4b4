// Stands in for the servers that the phone app (src/NewApp) calls and that are not in this repository:
// the shop's WooCommerce API (categories, products), its user API (json-user/giris and kayit), the
// video API behind the Medya page and the pictures under media.example. It answers from data.json;
// registered users are kept in memory only. API keys and credentials are not checked.
//   dotnet run --project stubs/ShopServer -- --urls http://127.0.0.1:5080
using System.Text.Json;

ShopServer.Build(args).Run();

record Category(int id, string name, int parent);
record Product(int id, string name, string description, string short_description, int[] categories, string[] images);
record User(int id, string username, string email, string password);
record Video(string id, string title, DateTime publishedAt, int viewCount);
record Channel(string id, string title, List<Video> videos);
record Data(List<Category> categories, List<Product> products, List<User> users, string[] references, Channel channel);

public static class ShopServer
{
    // A blank 1x1 PNG: each picture that data.json names is served as this placeholder.
    static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR42mP4DwABAQEAHLCMmQAAAABJRU5ErkJggg==");

    public static WebApplication Build(string[] args)
    {
        var app = WebApplication.CreateBuilder(args).Build();
        var data = JsonSerializer.Deserialize<Data>(File.ReadAllText(app.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json")));

        // Picture addresses point back at this server, at whatever address the request came to.
        object Shape(Product p, HttpRequest r) => new
        {
            p.id, p.name, p.description, p.short_description,
            categories = p.categories.Select(c => new { id = c }),
            images = p.images.Select((f, i) => new { id = p.id * 10 + i, name = Path.GetFileNameWithoutExtension(f), src = $"{r.Scheme}://{r.Host}/wp-content/uploads/{f}" })
        };
        IResult Picture(bool known) => known ? Results.File(Png, "image/png") : Results.NotFound();

        app.MapGet("/tr/wp-json/wc/v2/products/categories", (int? parent) =>
            data.categories.Where(c => parent == null || c.parent == parent));
        app.MapGet("/tr/wp-json/wc/v2/products", (int? category, HttpRequest r) =>
            data.products.Where(p => category == null || p.categories.Contains(category.Value)).Select(p => Shape(p, r)));
        app.MapGet("/tr/wp-json/wc/v2/products/{id:int}", (int id, HttpRequest r) =>
            data.products.Find(p => p.id == id) is { } p ? Results.Ok(Shape(p, r))
                : Results.NotFound(new { code = "woocommerce_rest_product_invalid_id", message = "Geçersiz ID." }));

        // Login answers status "0" with the user's e-mail; anything else is the refusal the app shows.
        app.MapGet("/tr/wp-json/json-user/giris", (string username, string password) =>
        {
            lock (data.users)
                return data.users.Find(u => (u.username == username || u.email == username) && u.password == password) is { } u
                    ? new { u.id, u.email, status = "0" }
                    : new { id = 0, email = (string)null, status = "Kullanıcı adı veya şifre hatalı." };
        });
        app.MapPost("/tr/wp-json/json-user/kayit", (User s) =>
        {
            if (string.IsNullOrEmpty(s.username) || string.IsNullOrEmpty(s.email) || string.IsNullOrEmpty(s.password))
                return new { id = 0, status = "Lütfen boş alanları doldurunuz." };
            lock (data.users)
            {
                if (data.users.Exists(u => u.username == s.username || u.email == s.email))
                    return new { id = 0, status = "Bu kullanıcı zaten kayıtlı." };
                var user = s with { id = data.users.Max(u => u.id) + 1 };
                data.users.Add(user);
                return new { user.id, status = "Kayıt başarılı." };
            }
        });

        // The video API: the channel's latest videos by search, then their snippet and statistics.
        var channel = data.channel;
        app.MapGet("/youtube/v3/search", (string channelId, string order, int? maxResults) =>
        {
            var videos = channelId == channel.id ? channel.videos : new List<Video>();
            return new
            {
                kind = "youtube#searchListResponse",
                items = (order == "date" ? videos.OrderByDescending(v => v.publishedAt) : videos.AsEnumerable()).Take(maxResults ?? 5)
                    .Select(v => new { kind = "youtube#searchResult", id = new { kind = "youtube#video", videoId = v.id } })
            };
        });
        app.MapGet("/youtube/v3/videos", (string id, string part, HttpRequest r) => new
        {
            kind = "youtube#videoListResponse",
            items = id.Split(',').Select(i => channel.videos.Find(v => v.id == i)).Where(v => v != null).Select(v => new
            {
                kind = "youtube#video", v.id,
                snippet = part.Contains("snippet") ? new { v.publishedAt, v.title, channelTitle = channel.title,
                    thumbnails = new { high = new { url = $"{r.Scheme}://{r.Host}/vi/{v.id}/hqdefault.png" } } } : null,
                statistics = part.Contains("statistics") ? new { viewCount = v.viewCount.ToString() } : null
            })
        });

        app.MapGet("/vi/{id}/hqdefault.png", (string id) => Picture(channel.videos.Exists(v => v.id == id)));
        app.MapGet("/wp-content/uploads/{file}", (string file) => Picture(data.products.Exists(p => p.images.Contains(file))));
        app.MapGet("/references/countries/{file}", (string file) => Picture(data.references.Contains(file)));
        return app;
    }
}
