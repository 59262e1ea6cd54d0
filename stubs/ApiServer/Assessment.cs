// Part of the API stand-in: sign-up, the assessment's questions over the seed question bank, the
// answers each person gives, their medications, and forgotten passwords.
using System.Text.Json.Nodes;

namespace CalvaNor.ApiServer;

static class Assessment
{
    public static void MapAssessment(this WebApplication app, Store store)
    {
        app.MapGet("/forgetpassword", (string? email) =>
        {
            var customer = store.CustomerByEmail(email);
            if (customer?["password"] == null)
                return Server.Refuse("No account found with this email address.");
            customer["reset_token"] = Guid.NewGuid().ToString("N");
            store.Log.LogInformation("reset mail to {Email}: token {Token}", customer["email"], customer["reset_token"]);
            return Server.Ok(new { message = $"We have sent reset instructions to {customer["email"]}." });
        });

        app.MapGet("/advisorcheck", (string? email) =>
        {
            var customer = store.CustomerByEmail(email);
            var answers = customer?["answers"]?.AsObject();
            if (customer == null || answers == null || answers.Count == 0)
                return Results.Json(new { success = false, data = new { taken_advisor = false, redirect_web = false, message = "New assessment." } });
            bool completed = (bool?)customer["completed"] == true;
            int current = (int?)customer["current_question"] ?? 0;
            return Server.Ok(new
            {
                taken_advisor = true,
                redirect_web = false,
                c_id = (string?)customer["c_id"],
                first_name = (string?)customer["first_name"],
                title = $"Welcome back, {customer["first_name"]}!",
                message = completed ? "You have finished your assessment." : "You have an assessment in progress.",
                yes_button = completed ? "See Recommendations" : "Continue Previous Assessment",
                no_button = "Retake Assessment",
                max_question_id = completed ? (int?)null : current != 0 ? current : (int?)customer["path"]!.AsArray().Last()
            });
        });

        app.MapPost("/signup", async (HttpRequest request) =>
        {
            var body = await Server.Body(request);
            var customer = store.CustomerByEmail((string?)body["email"]);
            if (customer == null)
            {
                customer = new JsonObject { ["c_id"] = "C" + (1000 + store.Customers.Count), ["email"] = ((string?)body["email"])?.Trim(), ["orders"] = new JsonArray() };
                store.Customers.Add(customer);
            }
            foreach (var field in new[] { "first_name", "gender", "dob" })
                customer[field] = (string?)body[field];
            customer["age"] = (int?)body["Age"] ?? 0;
            customer["dataset"] = body["dataset"]?.DeepClone();
            return Server.Ok(new { message = "Signed up.", c_id = (string?)customer["c_id"], session_id = 1 });
        });

        app.MapGet("/advisorv3", (string? question_id, string? gender, string? c_id, int chn) => Question(store, question_id, gender, c_id, chn, false));
        app.MapGet("/advisorChannel2", (string? question_id, string? gender, string? c_id, int chn) => Question(store, question_id, gender, c_id, chn, false));
        app.MapGet("/advisorBackWard", (string? question_id, string? gender, string? c_id, int chn) => Question(store, question_id, gender, c_id, chn, true));

        app.MapPost("/advisoranswersnew", async (HttpRequest request) =>
        {
            var body = await Server.Body(request);
            var customer = store.Customer((string?)body["c_id"]);
            if (customer == null)
                return Server.Refuse("Customer not found");
            var answers = body["answers"]!.AsArray();
            var questionId = (string?)body["question_id"];
            if (questionId == "4800")
            {
                customer["meds"] = answers.DeepClone();
                customer["completed"] = true;
                return Server.Ok(new { Progress = new { last_question = true, current_question = 0 } });
            }

            int q = int.Parse(questionId!);
            var store_answers = (customer["answers"] ??= new JsonObject()).AsObject();
            store_answers[questionId!] = answers.DeepClone();
            var path = (customer["path"] ??= new JsonArray()).AsArray();
            var kept = path.Select(p => (int)p!).TakeWhile(p => p != q).ToList();
            path.Clear();
            foreach (var p in kept.Append(q))
                path.Add(p);

            var first = (string?)answers.FirstOrDefault()?["question_answer_id"];
            int next = first is "60500A" or "60500B"
                ? 119000
                : Flow(store, q, (int?)body["chn"] ?? 11, (string?)customer["gender"]).SkipWhile(id => id != q).Skip(1).FirstOrDefault();
            customer["current_question"] = next;
            return Server.Ok(new { Progress = new { last_question = next == 0, current_question = next } });
        });

        app.MapGet("/getmedications", () => Server.Ok(new { medications = store.Seed["medications"] }));
    }

    static JsonObject? Bank(Store store, int id) =>
        store.Seed["questions"]!.AsArray().Select(q => q!.AsObject()).FirstOrDefault(q => (int)q["id"]! == id);

    /// <summary>The questions of the flow that holds the question (the channel's own first), that apply to this sex.</summary>
    static List<int> Flow(Store store, int question, int channel, string? gender)
    {
        var flows = store.Seed["flows"]!.AsObject();
        var flow = flows[channel.ToString()]?.AsArray().Select(i => (int)i!).ToList() ?? [];
        if (!flow.Contains(question))
            flow = flows.Select(f => f.Value!.AsArray().Select(i => (int)i!).ToList()).FirstOrDefault(f => f.Contains(question)) ?? flow;
        return flow.Where(id => Bank(store, id)!["gender"] is not { } only || (string?)only == gender).ToList();
    }

    static IResult Question(Store store, string? questionId, string? gender, string? customerId, int channel, bool back)
    {
        var customer = store.Customer(customerId);
        int.TryParse(questionId, out int id);
        if (back)
        {
            var path = customer?["path"]?.AsArray().Select(p => (int)p!).ToList() ?? [];
            int at = path.IndexOf(id);
            id = at > 0 ? path[at - 1] : at < 0 && path.Count > 0 ? path[^1] : id;
        }
        var flow = Flow(store, id, channel, gender);
        var question = Bank(store, id) ?? Bank(store, flow[0])!;
        id = (int)question["id"]!;
        var chosen = back ? customer?["answers"]?[id.ToString()]?.AsArray().Select(a => (string?)a!["question_answer_id"]).ToList() ?? [] : [];
        return Results.Json(new
        {
            success = true,
            Data = new
            {
                question_id = id,
                question_desc = (string?)question["text"],
                question_input_type = (string?)question["type"],
                sage_advise = (string?)question["sage"] ?? "",
                first_question = flow.IndexOf(id) == 0,
                last_question = flow.LastOrDefault() == id,
                current_sequence = flow.IndexOf(id) + 1,
                total_count = flow.Count,
                answer_options = question["options"]!.AsArray().Select(o => new
                {
                    answer_id = (string?)o!["id"],
                    answer_value = ((string)o["id"]!)[^1..],
                    answer_label = (string?)o["label"],
                    answer_information = (string?)o["info"] ?? "",
                    answer_checked = chosen.Contains((string?)o["id"])
                })
            }
        });
    }
}
