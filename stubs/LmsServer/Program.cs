// The training server's replacement (stubs/LmsServer), which cannot be had here: every call that the
// app makes (server-api.md), answered in the ResponseData envelope from the data of seed.json kept
// in memory, with the server's rules. Start: dotnet run --project stubs/LmsServer --urls http://127.0.0.1:5080
using System.Globalization;
using System.Net;
using System.Text.Json;
using Microsoft.AspNetCore.Http.Features;

namespace LmsServer;

public static class Server
{
    public static void Main(string[] args)
    {
        var app = Create(args, Path.Combine(AppContext.BaseDirectory, "seed.json"), out _);
        app.Run();
    }

    /// <summary>Builds the server over a fresh copy of the seed; its address comes from --urls.</summary>
    public static WebApplication Create(string[] args, string seedPath, out Store store)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
        builder.Logging.ClearProviders();
        builder.Services.Configure<FormOptions>(o => o.ValueLengthLimit = 64 * 1024 * 1024);
        builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
        var app = builder.Build();
        var data = store = Store.Load(seedPath);
        Map(app, data);
        return app;
    }

    static object Envelope(object data, string message = "", bool error = false, int status = 200, bool offline = false) =>
        new Dictionary<string, object> { ["message"] = message, ["is_error"] = error, ["status_code"] = status, ["forced_offline"] = offline, ["data"] = data };

    static IResult Ok(object data, string message = "") => Results.Json(Envelope(data, message));
    static IResult Error(string message) => Results.Json(Envelope(null, message, true));
    static IResult Page<T>(IEnumerable<T> rows, Form form)
    {
        var all = rows.ToList();
        int size = form.Int("pageSize"), index = form.Int("pageIndex");
        var page = size <= 0 ? all : all.Skip(index * size).Take(size).ToList();
        return Ok(new Dictionary<string, object> { ["data"] = page, ["total"] = all.Count });
    }

    static string Base(HttpContext ctx) => $"{ctx.Request.Scheme}://{ctx.Request.Host}";
    static string Absolute(HttpContext ctx, string path) => path == null || path.StartsWith("http") ? path : Base(ctx) + path;
    static string Day(DateTime d) => d.ToString("yyyy-MM-dd");
    static string Time(DateTime? d) => d?.ToString("yyyy-MM-dd HH:mm:ss") ?? "";
    static string Duration(DateTime begin, DateTime? end) => end == null ? "" : $"{(int)(end.Value - begin).TotalMinutes}分{(end.Value - begin).Seconds}秒";

    /// <summary>The caller's values: the query string, and the form of a POST.</summary>
    class Form
    {
        readonly Dictionary<string, string> values = new();

        public static async Task<Form> Read(HttpContext ctx)
        {
            var form = new Form();
            foreach (var q in ctx.Request.Query) form.values[q.Key] = q.Value;
            if (ctx.Request.Method == "POST" && ctx.Request.HasFormContentType)
                foreach (var f in await ctx.Request.ReadFormAsync()) form.values[f.Key] = f.Value;
            return form;
        }

        public string this[string name] => values.TryGetValue(name, out var v) ? v : null;
        public long Long(string name) => long.TryParse(this[name], out var v) ? v : 0;
        public int Int(string name) => (int)Math.Round(double.TryParse(this[name]?.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0);
    }

    static void Map(WebApplication app, Store store)
    {
        // A missing, unknown or expired token gets 401; one that a newer login replaced
        // gets 401 with forced_offline.
        IResult Authorized(HttpContext ctx, Form form, Func<HttpContext, Form, User, IResult> handler)
        {
            var header = (string)ctx.Request.Headers.Authorization;
            var access = header != null && header.StartsWith("Bearer ") ? header[7..] : "";
            var token = store.Tokens.FirstOrDefault(t => t.AccessToken == access);
            var user = token == null ? null : store.Users.FirstOrDefault(u => u.Id == token.UserId && !u.Destroyed);
            if (token?.Replaced == true)
                return Results.Json(Envelope(null, "您的账号已在其他设备登录，您已被强制下线。", true, 401, true), statusCode: 401);
            if (user == null || token.ExpiresUtc <= DateTime.UtcNow)
                return Results.Json(Envelope(null, "授权已失效", true, 401), statusCode: 401);
            return handler(ctx, form, user);
        }

        // Every call runs under one lock: the data is plain lists in memory.
        void Api(string method, string path, Func<HttpContext, Form, User, IResult> handler, bool anonymous = false) =>
            app.MapMethods(path, new[] { method }, async ctx =>
            {
                var form = await Form.Read(ctx);
                IResult result;
                lock (store) result = anonymous ? handler(ctx, form, null) : Authorized(ctx, form, handler);
                await result.ExecuteAsync(ctx);
            });

        // §2 E1–E4: sign-in, refresh, destroy, the signed-in user.
        Api("GET", "/api/auth/login", (ctx, f, _) =>
        {
            var user = store.Users.FirstOrDefault(u => u.Account == f["username"] && !u.Destroyed);
            if (user == null || user.Password != f["password"]) return Error("用户名或密码错误");
            var token = store.Issue(user);
            return Ok(new { token.AccessToken, token.RefreshToken, token.ExpiresUtc });
        }, anonymous: true);
        Api("GET", "/api/auth/refresh", (ctx, f, _) =>
        {
            var token = store.Refresh(f["refreshToken"]);
            return token == null ? Error("刷新令牌无效") : Ok(new { token.AccessToken, token.RefreshToken, token.ExpiresUtc });
        }, anonymous: true);
        Api("GET", "/api/auth/destroy", (ctx, f, user) =>
        {
            if (f.Long("userId") != user.Id) return Error("只能注销自己的账号");
            user.Destroyed = true;
            return Ok("", "账号已注销");
        });
        Api("GET", "/api/service/getUserInfo", (ctx, f, user) => Ok(new
        {
            user.Id, user.UserName, user.Account, user.Idcard, user.Phone, user.Email, user.EnterpriseId, user.EnterpriseName,
            user.DepartmentId, user.DepartmentName, user.Job, user.JobTitle, user.OnBoardDate, user.RoleId, user.RoleName,
            user.InternalRole, user.IsSupportAddTraining, LoginDate = DateTime.Now,
        }));

        // E5–E7: app version, session probe, banners.
        Api("GET", "/api/service/getAppVersion", (ctx, f, _) => Ok(f["platform"] == "Android" && store.AppVersion != null
            ? new { Id = 1, store.AppVersion.Version, store.AppVersion.Description, Platform = "Android", FilePath = Absolute(ctx, store.AppVersion.FilePath), UploadDate = DateTime.Today }
            : null), anonymous: true);
        Api("GET", "/api/service/detection", (ctx, f, _) => Ok("success"));
        Api("GET", "/api/service/getBanner", (ctx, f, _) => Ok(store.Banners.Select(b => Absolute(ctx, b))));

        // E8–E12: my trainings, plan availability, base information, scan to register.
        bool Matches(Plan plan, Form f, DateTime from, DateTime to) =>
            (string.IsNullOrEmpty(f["Name"]) || plan.Name.Contains(f["Name"]) || (plan.Descrption ?? "").Contains(f["Name"]))
            && plan.End >= from && plan.Begin <= to;
        (DateTime, DateTime) Range(Form f)
        {
            var parts = (f["Date[]"] ?? ",").Split(',');
            return (DateTime.TryParse(parts[0], out var from) ? from : DateTime.MinValue,
                    parts.Length > 1 && DateTime.TryParse(parts[1], out var to) ? to : DateTime.MaxValue);
        }
        Api("POST", "/api/service/getMyTraining", (ctx, f, user) =>
        {
            var (from, to) = Range(f);
            var wanted = f["Status"] switch { "1" => new[] { "待培训" }, "2" => new[] { "培训中" }, _ => new[] { "待培训", "培训中" } };
            return Page(store.Registrations.Where(r => r.UserId == user.Id).Select(r => (r, p: store.PlanOf(r), s: store.Status(r)))
                .Where(x => wanted.Contains(x.s) && Matches(x.p, f, from, to)).OrderByDescending(x => x.r.RegisterDate)
                .Select(x => new
                {
                    x.r.Id, RegisterId = x.r.Id, x.p.Name, x.p.Descrption, TrainingPlanBegin = Day(x.p.Begin), TrainingPlanEnd = Day(x.p.End),
                    Status = x.s, CoverImage = Absolute(ctx, x.p.Cover), RegisterDate = Day(x.r.RegisterDate),
                }), f);
        });
        Registration Own(User user, long id) => store.Registrations.FirstOrDefault(r => r.Id == id && r.UserId == user.Id);
        Api("POST", "/api/service/trainingPlanAvailable", (ctx, f, user) =>
        {
            var registration = Own(user, f.Long("id"));
            if (registration == null) return Error("未找到该培训");
            var plan = store.PlanOf(registration);
            if (plan.Begin > DateTime.Today) return Error($"培训尚未开始，开始日期：{Day(plan.Begin)}");
            if (plan.End < DateTime.Today) return Error($"培训已结束，结束日期：{Day(plan.End)}");
            return Ok("");
        });
        Api("GET", "/api/service/getConfirmBaseInfo", (ctx, f, user) =>
        {
            var registration = Own(user, f.Long("registerId"));
            if (registration == null) return Error("未找到该培训");
            return Ok(new
            {
                registration.IsConfirmBaseInfo, store.PlanOf(registration).Name, user.UserName, user.Account, user.Idcard, user.Phone,
                user.Email, user.EnterpriseName, user.DepartmentName, user.JobTitle, user.Job, user.OnBoardDate,
            });
        });
        Api("POST", "/api/service/confirmBaseInfo", (ctx, f, user) =>
        {
            var registration = Own(user, f.Long("id"));
            if (registration == null) return Error("未找到该培训");
            registration.IsConfirmBaseInfo = true;
            return Ok("");
        });
        Api("POST", "/api/service/scanValidate", (ctx, f, user) =>
        {
            var plan = store.Plans.FirstOrDefault(p => p.Id == f.Long("trainingPlanId"));
            if (f.Long("userId") != user.Id) return Error("用户信息不一致");
            if (plan == null) return Error("培训计划不存在");
            if (!plan.OpenToScan || plan.End < DateTime.Today) return Error("该培训不接受扫码报名");
            return Ok("", store.Register(plan, user).Id.ToString());
        });

        // E13–E14: notices.
        Api("POST", "/api/service/getSystemNotice", (ctx, f, _) => Page(store.Notices.OrderByDescending(n => n.PublishDate)
            .Select(n => new { n.Id, n.Subject, n.Content, n.PublishDate, Url = $"{Base(ctx)}/notice/{n.Id}" }), f));
        Api("GET", "/api/service/getSystemNoticeById", (ctx, f, _) =>
        {
            var n = store.Notices.FirstOrDefault(x => x.Id == f.Long("id"));
            return n == null ? Error("公告不存在") : Ok(new { n.Id, n.Subject, n.Content, n.PublishDate, Url = $"{Base(ctx)}/notice/{n.Id}" });
        });

        // E15–E18: the courses of a registration and their submission.
        object Course(Record r)
        {
            var m = store.MaterialOf(r);
            var g = store.RegistrationOf(r);
            return new
            {
                r.Id, TrainingPlanId = g.PlanId, g.UserId, TrainingMaterialsId = m.Id, TrainingMaterialsName = m.Name, m.Required, m.Model,
                ModelText = m.Model switch { 1 => "教材+考试", 2 => "教材", _ => "考试" }, m.Media, m.FilePath, m.File, r.IsSubmit,
                HasExamRecord = r.Exams.Any(), m.QuizCount, ViewCount = r.ViewCount.ToString(), ViewCompletedCount = r.ViewCompletedCount.ToString(),
                TestCount = r.TestCount.ToString(), SubmitCount = r.SubmitCount.ToString(), RegisterId = g.Id,
                TrainingPlanBindTrainingMaterial = new { m.QuizTime },
            };
        }
        Record OwnRecord(User user, long id)
        {
            var record = store.FindRecord(id);
            return record != null && store.RegistrationOf(record).UserId == user.Id ? record : null;
        }
        Api("GET", "/api/service/getTrainingRecord", (ctx, f, user) =>
        {
            var registration = Own(user, f.Long("registerId"));
            return registration == null ? Error("未找到该培训") : Ok(registration.Records.Select(Course));
        });
        Api("GET", "/api/service/getTrainingRecordById", (ctx, f, user) =>
        {
            var record = OwnRecord(user, f.Long("id"));
            return record == null ? Error("未找到该课程") : Ok(Course(record));
        });
        object Check(Record record)
        {
            var m = store.MaterialOf(record);
            if (record.IsSubmit) return new { Code = 500, Message = "该课程已提交，请勿重复提交。", IsPass = false };
            if (m.HasExam && !record.Exams.Any(e => e.Score != null)) return new { Code = 500, Message = "请先完成考试后再提交。", IsPass = false };
            if (m.HasExam && record.HighestScore < m.PassScore) return new { Code = 300, Message = "考试未达到及格分数，确定要提交吗？", IsPass = false };
            if (m.HasMedia && record.ViewCompletedCount == 0) return new { Code = 300, Message = "教材尚未完整学习，确定要提交吗？", IsPass = false };
            return new { Code = 200, Message = "", IsPass = store.Satisfied(record) };
        }
        Api("POST", "/api/service/checkSubmitTrainingRecord", (ctx, f, user) =>
        {
            var record = OwnRecord(user, f.Long("trainingRecord"));
            return record == null ? Error("未找到该课程") : Ok(Check(record));
        });
        Api("POST", "/api/service/submitTrainingRecord", (ctx, f, user) =>
        {
            var record = OwnRecord(user, f.Long("trainingRecord"));
            if (record == null) return Error("未找到该课程");
            if (record.IsSubmit || (store.MaterialOf(record).HasExam && !record.Exams.Any(e => e.Score != null))) return Ok(Check(record));
            record.IsSubmit = true;
            return Ok(new { Code = 200, Message = "提交成功", IsPass = store.Satisfied(record) });
        });

        // E19–E22: exams.
        Api("GET", "/api/service/generatorExamData", (ctx, f, user) =>
        {
            var record = OwnRecord(user, f.Long("id"));
            if (record == null) return Error("未找到该课程");
            var m = store.MaterialOf(record);
            string refusal = !m.HasExam ? "该课程没有考试" : record.IsSubmit ? "该课程已提交" : m.QuizCount > 0 && record.TestCount >= m.QuizCount ? $"考试次数已用完（共{m.QuizCount}次）" : null;
            if (refusal != null) return Ok(new { code = 500, msg = refusal, url = "", data = (object)null });
            var exam = new Exam { Id = store.NewId(), Begin = DateTime.Now };
            foreach (var q in m.Questions) exam.Paper[store.NewId()] = q;
            record.Exams.Add(exam);
            record.TestCount++;
            return Ok(new { code = 200, msg = "", url = "", data = new { TrainingRecordId = record.Id, ExamRecordId = exam.Id } });
        });
        (Record, Exam) OwnExam(User user, long id)
        {
            var record = store.RecordOfExam(id);
            return record == null || store.RegistrationOf(record).UserId != user.Id ? (null, null) : (record, record.Exams.Single(e => e.Id == id));
        }
        Api("POST", "/api/service/getExamData", (ctx, f, user) =>
        {
            var (record, exam) = OwnExam(user, f.Long("examRecordId"));
            if (exam == null) return Error("试卷不存在");
            return Ok(new[] { (1, "一、单选题"), (2, "二、多选题"), (3, "三、判断题") }.Select(g => new
            {
                Text = g.Item2,
                data = exam.Paper.Where(p => p.Value.Type == g.Item1).Select(p => new
                {
                    Id = p.Key, QuestionId = p.Value.Id.ToString(), p.Value.Type, p.Value.Body, TestPaperId = exam.Id.ToString(),
                    Answer = p.Value.Answers.Select(a => new { a.Id, a.Flag, a.Answer, TrainingQuestionId = p.Value.Id, TestPaperId = exam.Id }),
                    WebViewUrl = $"{Base(ctx)}/exam/question?id={p.Key}",
                    CustomAnswer = g.Item1 != 2 && exam.Answers.TryGetValue(p.Key, out var a1) ? a1 : null,
                    CustomAnswers = g.Item1 == 2 && exam.Answers.TryGetValue(p.Key, out var a2) && a2 != "" ? a2.Split(',') : Array.Empty<string>(),
                }),
            }));
        });
        Api("POST", "/api/service/saveAnswer", (ctx, f, user) =>
        {
            var id = f.Long("id");
            var record = store.Registrations.Where(r => r.UserId == user.Id).SelectMany(r => r.Records).FirstOrDefault(r => r.Exams.Any(e => e.Paper.ContainsKey(id)));
            var exam = record?.Exams.Single(e => e.Paper.ContainsKey(id));
            if (exam == null) return Error("试题不存在");
            if (exam.End != null) return Error("试卷已提交");
            exam.Answers[id] = f["answer"] ?? "";
            return Ok("");
        });
        Api("POST", "/api/service/submitExam", (ctx, f, user) =>
        {
            var (record, exam) = OwnExam(user, f.Long("examRecordId"));
            if (exam == null) return Error("试卷不存在");
            if (exam.End != null) return Error("试卷已提交");
            store.Score(record, exam);
            var pass = store.MaterialOf(record).PassScore;
            return Ok(new { Code = 200, Message = $"本次得分：{exam.Score}分", IsPass = exam.Score >= pass });
        });

        // E23–E30: learning sessions of PDF, video and web-course material.
        object Points(Material m) => m.Points.Select(p => new
        {
            p.Id, p.PointType, p.TriggerTime, p.StopTime, TrainingMaterialsId = m.Id,
            ExercisesQuestions = p.Questions.Select(q => new
            {
                q.Id, q.Type, q.Body, ExercisesTimeId = p.Id,
                ExercisesQuestionAnswers = q.Answers.Select((a, i) => new { a.Id, a.Flag, a.Answer, a.IsCorrect, OrderNo = i + 1, ExercisesQuestionId = q.Id }),
            }),
        });
        Learning Begin(Record record)
        {
            var learning = new Learning { Id = store.NewId(), Begin = DateTime.Now };
            record.Learnings.Add(learning);
            record.ViewCount++;
            return learning;
        }
        (Record, Learning) OwnLearning(User user, long id)
        {
            var record = store.RecordOfLearning(id);
            return record == null || store.RegistrationOf(record).UserId != user.Id ? (null, null) : (record, record.Learnings.Single(l => l.Id == id));
        }
        void Complete(Record record, Learning learning)
        {
            if (learning.Completed) return;
            learning.Completed = true;
            learning.End ??= DateTime.Now;
            record.BeginToEndCount++;
            record.ViewCompletedCount++;
        }
        Api("GET", "/api/service/playPdfBegin", (ctx, f, user) =>
        {
            var record = OwnRecord(user, f.Long("trainingRecordId"));
            if (record == null) return Error("未找到该课程");
            var m = store.MaterialOf(record);
            var learning = Begin(record);
            return Ok(new
            {
                TrainingRecordId = record.Id, PlanId = f.Long("planId"), UserId = user.Id, record.PrevPlayTime, record.PdfPageIndex,
                LearningRecordId = learning.Id, record.BeginToEndCount, m.ReadDuration, ExercisesTimes = Points(m),
            });
        });
        Api("GET", "/api/service/savePdfPlayTime", (ctx, f, user) =>
        {
            var (record, learning) = OwnLearning(user, f.Long("learningRecordId"));
            if (learning == null) return Error("学习记录不存在");
            record.PrevPlayTime = f.Int("time");
            record.PdfPageIndex = f.Int("pdfPageIndex");
            return Ok("");
        });
        Api("GET", "/api/service/playPdfEnd", (ctx, f, user) =>
        {
            var (record, learning) = OwnLearning(user, f.Long("learningRecordId"));
            if (learning == null) return Error("学习记录不存在");
            Complete(record, learning);
            return Ok("", "恭喜您，已完成本教材的学习！");
        });
        Api("GET", "/api/service/allPlayEnd", (ctx, f, user) =>
        {
            var (record, learning) = OwnLearning(user, f.Long("learningRecordId"));
            if (learning == null) return Error("学习记录不存在");
            learning.End ??= DateTime.Now;
            return Ok("");
        });
        Api("GET", "/api/service/playerVideoReady", (ctx, f, user) =>
        {
            var record = OwnRecord(user, f.Long("recordId"));
            if (record == null) return Error("未找到该课程");
            var m = store.MaterialOf(record);
            var learning = Begin(record);
            return Ok(new Dictionary<string, object>
            {
                ["prevPlayTime"] = record.PrevPlayTime, ["learningRecordId"] = learning.Id, ["src"] = Absolute(ctx, f["file"]),
                ["beginToEndCount"] = record.BeginToEndCount, ["ExercisesTimes"] = Points(m),
            });
        });
        Api("GET", "/api/service/playerVideoUpdateTime", (ctx, f, user) =>
        {
            var (record, learning) = OwnLearning(user, f.Long("learningRecordId"));
            if (learning == null) return Error("学习记录不存在");
            record.PrevPlayTime = f.Int("time");
            return Ok("");
        });
        Api("GET", "/api/service/playerVideoEnd", (ctx, f, user) =>
        {
            var (record, learning) = OwnLearning(user, f.Long("learningRecordId"));
            if (learning == null) return Error("学习记录不存在");
            Complete(record, learning);
            return Ok("", "恭喜您，已完整观看本视频！");
        });
        Api("POST", "/api/service/saveSnapshot", (ctx, f, user) =>
        {
            var (record, learning) = OwnLearning(user, f.Long("LearningRecordId"));
            const string prefix = "data:image/jpeg;base64,";
            if (learning == null) return Error("学习记录不存在");
            if (f["Data"]?.StartsWith(prefix) != true) return Error("照片格式不正确");
            learning.Snapshots.Add(Convert.FromBase64String(f["Data"][prefix.Length..]));
            return Ok("");
        });

        // E31–E34: training records, their courses, learning sessions and exam attempts.
        Api("POST", "/api/service/getTrainingEndData", (ctx, f, user) =>
        {
            var (from, to) = Range(f);
            var wanted = f["Status"] switch { "3" => new[] { "培训通过" }, "4" => new[] { "培训不通过" }, "5" => new[] { "培训未完成" }, _ => new[] { "培训通过", "培训不通过", "培训未完成" } };
            return Page(store.Registrations.Where(r => r.UserId == user.Id).Select(r => (r, p: store.PlanOf(r), s: store.Status(r)))
                .Where(x => wanted.Contains(x.s) && Matches(x.p, f, DateTime.MinValue, DateTime.MaxValue) && x.p.End >= from && x.p.End <= to)
                .OrderByDescending(x => x.p.End).Select(x => new Dictionary<string, object>
                {
                    ["Id"] = x.r.Id, ["registerId"] = x.r.Id, ["Name"] = x.p.Name, ["Descrption"] = x.p.Descrption, ["Enterprise"] = x.p.Enterprise,
                    ["TrainingPlanCreaterEnterprise"] = x.p.Enterprise, ["Date"] = Day(x.p.End), ["Status"] = x.s,
                    ["Grade"] = string.Join("/", x.r.Records.Select(r => r.HighestScore?.ToString() ?? "-")),
                    ["IsCertificateNeeded"] = x.p.IsCertificateNeeded && x.s == "培训通过", ["CoverImage"] = Absolute(ctx, x.p.Cover),
                    ["EncryptionId"] = Store.EncryptionId(x.r),
                }), f);
        });
        Api("POST", "/api/service/getTrainingDetailData", (ctx, f, user) =>
        {
            var registration = Own(user, f.Long("registerId"));
            if (registration == null) return Error("未找到该培训");
            return Page(registration.Records.Select(r => (r, m: store.MaterialOf(r))).Select(x => new
            {
                Id = x.r.Id.ToString(), TrainingMaterial = x.m.Name, x.m.Version, PassScore = x.m.PassScore.ToString(), QuizCount = (int?)x.m.QuizCount,
                HighestScore = x.r.HighestScore?.ToString() ?? "", ExamingDate = Time(x.r.Exams.LastOrDefault()?.End),
                x.m.HasMedia, HasQuestion = x.m.HasExam, x.m.Required,
            }), f);
        });
        Api("POST", "/api/service/getLearningDetailData", (ctx, f, user) =>
        {
            var record = OwnRecord(user, f.Long("recordId"));
            if (record == null) return Error("未找到该课程");
            return Page(record.Learnings.Select(l => new { Begin = Time(l.Begin), End = Time(l.End), BeginToEnd = Duration(l.Begin, l.End) }), f);
        });
        Api("POST", "/api/service/getExamDetailData", (ctx, f, user) =>
        {
            var record = OwnRecord(user, f.Long("recordId"));
            if (record == null) return Error("未找到该课程");
            var m = store.MaterialOf(record);
            return Page(record.Exams.Select(e => new
            {
                e.Id, Begin = Time(e.Begin), End = Time(e.End), Score = e.Score?.ToString() ?? "", BeginToEnd = Duration(e.Begin, e.End),
                TotalScore = m.Questions.Sum(q => q.Score).ToString(), PassScore = m.PassScore.ToString(),
            }), f);
        });

        // E35–E37 on the training host: the answered paper, the certificate, the web course.
        Api("GET", "/training/gettestpaper.html", (ctx, f, user) =>
        {
            var (record, exam) = OwnExam(user, f.Long("examRecordId"));
            if (exam == null) return Results.NotFound();
            var lines = new List<string> { "Exam paper", $"Name: {user.UserName}", $"Account: {user.Account}", $"Begin: {Time(exam.Begin)}", $"Score: {exam.Score}" };
            var i = 0;
            foreach (var q in exam.Paper)
                lines.Add($"{++i}. answer: {(exam.Answers.TryGetValue(q.Key, out var a) ? a : "")}  correct: {q.Value.Correct}");
            return Results.File(Content.Pdf(new[] { lines }), "application/pdf");
        });
        Api("GET", "/CertificatePDFHandler.ashx", (ctx, f, user) =>
        {
            var registration = store.Registrations.FirstOrDefault(r => r.UserId == user.Id && Store.EncryptionId(r) == f["trainingPlanRegisterId"]);
            if (registration == null || !store.PlanOf(registration).IsCertificateNeeded || store.Status(registration) != "培训通过") return Results.NotFound();
            return Results.File(Content.Pdf(new[] { new[] { "Certificate of Training", $"Name: {user.UserName}", $"ID card: {user.Idcard}", $"Plan: {registration.PlanId}", $"Date: {Day(store.PlanOf(registration).End)}" } }), "application/pdf");
        });
        Api("GET", "/WeixinWebView/ViewZip", (ctx, f, _) =>
        {
            var record = store.FindRecord(f.Long("id"));
            var m = record == null ? null : store.MaterialOf(record);
            if (m == null || m.File != f["file"] || store.RegistrationOf(record).UserId != f.Long("userId")) return Results.NotFound();
            var pages = Enumerable.Range(1, m.Pages).Select(n => $"<section id=\"p{n}\"{(n > 1 ? " hidden" : "")}><h1>{WebUtility.HtmlEncode(m.Name)}</h1><p>第{n}页 / 共{m.Pages}页</p></section>");
            return Results.Content(Content.Html(m.Name, string.Concat(pages) + "<button onclick=\"go(-1)\">上一页</button><button onclick=\"go(1)\">下一页</button>"
                + $"<script>var n=1;function go(d){{var t=n+d;if(t<1||t>{m.Pages})return;document.getElementById('p'+n).hidden=true;n=t;document.getElementById('p'+n).hidden=false;}}</script>"), "text/html");
        }, anonymous: true);

        // E38–E40: material PDFs, question pages, notices, images, videos and the APK.
        Api("GET", "/exam/question", (ctx, f, _) =>
        {
            var question = store.Registrations.SelectMany(r => r.Records).SelectMany(r => r.Exams).Select(e => e.Paper.GetValueOrDefault(f.Long("id"))).FirstOrDefault(q => q != null);
            return question == null ? Results.NotFound() : Results.Content(Content.Html("试题", $"<p>{WebUtility.HtmlEncode(f["order"])} {WebUtility.HtmlEncode(question.Body)}</p>"), "text/html");
        }, anonymous: true);
        app.MapGet("/notice/{id:long}", (long id) =>
        {
            var n = store.Notices.FirstOrDefault(x => x.Id == id);
            return n == null ? Results.NotFound() : Results.Content(Content.Html(n.Subject, $"<h1>{WebUtility.HtmlEncode(n.Subject)}</h1><p>{n.PublishDate}</p><p>{WebUtility.HtmlEncode(n.Content)}</p>"), "text/html");
        });
        app.MapGet("/images/{name}", (string name) => Results.File(Content.Png, "image/png"));
        app.MapGet("/upload/{**path}", (string path) =>
        {
            var m = store.Materials.FirstOrDefault(x => x.FilePath == "/upload/" + path || x.File == "/upload/" + path);
            if (m?.Media == "pdf") return Results.File(Content.Pdf(Enumerable.Range(1, m.Pages).Select(n => new[] { m.Version ?? "", $"Page {n} of {m.Pages}" })), "application/pdf");
            if (m?.Media == "video") return Results.File(Content.Mp4(m.Seconds), "video/mp4", enableRangeProcessing: true);
            return Results.NotFound();
        });
        app.MapGet("/download/{name}", (string name) => store.AppVersion == null || !store.AppVersion.FilePath.EndsWith("/" + name) ? Results.NotFound()
            : Results.File(Enumerable.Range(0, store.AppVersion.Size).Select(i => (byte)(i * 31 % 251)).ToArray(), "application/vnd.android.package-archive"));
    }
}
