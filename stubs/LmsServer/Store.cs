// Part of the training server's replacement (stubs/LmsServer): the data it loads from its seed
// file and keeps in memory while it runs, and the rules the calls apply to it.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace LmsServer;

public class User
{
    public long Id { get; set; }
    public string Account { get; set; }
    public string Password { get; set; }
    public string UserName { get; set; }
    public string Idcard { get; set; }
    public string Phone { get; set; }
    public string Email { get; set; }
    public long EnterpriseId { get; set; }
    public string EnterpriseName { get; set; }
    public long DepartmentId { get; set; }
    public string DepartmentName { get; set; }
    public string Job { get; set; }
    public string JobTitle { get; set; }
    public string OnBoardDate { get; set; }
    public long RoleId { get; set; }
    public string RoleName { get; set; }
    public int InternalRole { get; set; }
    public bool IsSupportAddTraining { get; set; }
    public bool Destroyed { get; set; }
}

public class Plan
{
    public long Id { get; set; }
    public string Name { get; set; }
    public string Descrption { get; set; }
    public DateTime Begin { get; set; }
    public DateTime End { get; set; }
    public string Cover { get; set; }
    public string Enterprise { get; set; }
    public bool IsCertificateNeeded { get; set; }
    public bool OpenToScan { get; set; }
    public List<long> Materials { get; set; } = new();
}

public class Option
{
    public long Id { get; set; }
    public string Flag { get; set; }
    public string Answer { get; set; }
    public bool IsCorrect { get; set; }
}

public class Question
{
    public long Id { get; set; }
    public int Type { get; set; }
    public string Body { get; set; }
    public int Score { get; set; } = 10;
    public List<Option> Answers { get; set; } = new();

    public string Correct => string.Join(",", Answers.Where(a => a.IsCorrect).Select(a => a.Flag).OrderBy(f => f));
}

public class Point
{
    public long Id { get; set; }
    public int PointType { get; set; }
    public int TriggerTime { get; set; }
    public int StopTime { get; set; }
    public List<Question> Questions { get; set; } = new();
}

public class Material
{
    public long Id { get; set; }
    public string Name { get; set; }
    public string Version { get; set; }
    public int Model { get; set; }
    public string Media { get; set; }
    public string FilePath { get; set; }
    public string File { get; set; }
    public bool Required { get; set; }
    public int QuizCount { get; set; }
    public int QuizTime { get; set; }
    public int PassScore { get; set; }
    public int ReadDuration { get; set; }
    public int Pages { get; set; } = 1;
    public int Seconds { get; set; }
    public List<Question> Questions { get; set; } = new();
    public List<Point> Points { get; set; } = new();

    public bool HasMedia => Model == 1 || Model == 2;
    public bool HasExam => Model == 1 || Model == 3;
}

public class Learning
{
    public long Id { get; set; }
    public DateTime Begin { get; set; }
    public DateTime? End { get; set; }
    public bool Completed { get; set; }
    public List<byte[]> Snapshots { get; set; } = new();
}

public class Exam
{
    public long Id { get; set; }
    public DateTime Begin { get; set; }
    public DateTime? End { get; set; }
    public int? Score { get; set; }
    /// <summary>The paper: each row id with its question and the answer saved for it.</summary>
    public Dictionary<long, Question> Paper { get; set; } = new();
    public Dictionary<long, string> Answers { get; set; } = new();
}

public class Record
{
    public long Id { get; set; }
    public long MaterialId { get; set; }
    public bool IsSubmit { get; set; }
    public int PrevPlayTime { get; set; }
    public int PdfPageIndex { get; set; }
    public int ViewCount { get; set; }
    public int ViewCompletedCount { get; set; }
    public int BeginToEndCount { get; set; }
    public int TestCount { get; set; }
    public int SubmitCount { get; set; }
    public List<Learning> Learnings { get; set; } = new();
    public List<Exam> Exams { get; set; } = new();

    public int? HighestScore => Exams.Max(e => e.Score);
}

public class Registration
{
    public long Id { get; set; }
    public long PlanId { get; set; }
    public long UserId { get; set; }
    public bool IsConfirmBaseInfo { get; set; }
    public DateTime RegisterDate { get; set; }
    public List<Record> Records { get; set; } = new();
}

public class Notice
{
    public long Id { get; set; }
    public string Subject { get; set; }
    public string Content { get; set; }
    public string PublishDate { get; set; }
}

public class AppVersion
{
    public string Version { get; set; }
    public string Description { get; set; }
    public string FilePath { get; set; }
    public int Size { get; set; }
}

public class Token
{
    public string AccessToken { get; set; }
    public string RefreshToken { get; set; }
    public DateTime ExpiresUtc { get; set; }
    public long UserId { get; set; }
    /// <summary>Set when a newer login of the same user replaced this token.</summary>
    public bool Replaced { get; set; }
    /// <summary>Set when a refresh gave out the token that follows this one: its refresh token is spent.</summary>
    public bool Refreshed { get; set; }
}

public class Store
{
    public int TokenSeconds { get; set; } = 7200;
    public List<User> Users { get; set; } = new();
    public List<Plan> Plans { get; set; } = new();
    public List<Material> Materials { get; set; } = new();
    public List<Registration> Registrations { get; set; } = new();
    public List<Notice> Notices { get; set; } = new();
    public List<string> Banners { get; set; } = new();
    public AppVersion AppVersion { get; set; }
    public List<Token> Tokens { get; } = new();

    long nextId = 100000;

    public static Store Load(string path)
    {
        var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
        foreach (var registration in store.Registrations) store.CompleteRecords(registration);
        return store;
    }

    public long NewId() => Interlocked.Increment(ref nextId);

    public Plan PlanOf(Registration r) => Plans.Single(p => p.Id == r.PlanId);
    public Material MaterialOf(Record r) => Materials.Single(m => m.Id == r.MaterialId);
    public Registration RegistrationOf(Record r) => Registrations.Single(g => g.Records.Contains(r));
    public Record FindRecord(long id) => Registrations.SelectMany(g => g.Records).FirstOrDefault(r => r.Id == id);
    public Record RecordOfLearning(long id) => Registrations.SelectMany(g => g.Records).FirstOrDefault(r => r.Learnings.Any(l => l.Id == id));
    public Record RecordOfExam(long id) => Registrations.SelectMany(g => g.Records).FirstOrDefault(r => r.Exams.Any(e => e.Id == id));

    /// <summary>Every registration has one training record per material of its plan.</summary>
    void CompleteRecords(Registration registration)
    {
        foreach (var record in registration.Records.Where(r => r.Id == 0)) record.Id = NewId();
        foreach (var material in PlanOf(registration).Materials.Where(m => registration.Records.All(r => r.MaterialId != m)))
        {
            registration.Records.Add(new Record { Id = NewId(), MaterialId = material });
        }
    }

    public Registration Register(Plan plan, User user)
    {
        var registration = Registrations.FirstOrDefault(r => r.PlanId == plan.Id && r.UserId == user.Id);
        if (registration != null) return registration;
        registration = new Registration { Id = NewId(), PlanId = plan.Id, UserId = user.Id, RegisterDate = DateTime.Now };
        CompleteRecords(registration);
        Registrations.Add(registration);
        return registration;
    }

    public bool Satisfied(Record record)
    {
        var material = MaterialOf(record);
        return material.HasExam ? record.HighestScore >= material.PassScore : record.ViewCompletedCount > 0;
    }

    /// <summary>
    /// 培训通过 / 培训不通过 once every course is submitted (passed when every required course is
    /// satisfied), 培训未完成 when the plan ended first, else 培训中 once anything was studied or
    /// tried, else 待培训.
    /// </summary>
    public string Status(Registration registration)
    {
        if (registration.Records.All(r => r.IsSubmit))
            return registration.Records.Where(r => MaterialOf(r).Required).All(Satisfied) ? "培训通过" : "培训不通过";
        if (PlanOf(registration).End < DateTime.Today) return "培训未完成";
        return registration.Records.Any(r => r.ViewCount > 0 || r.TestCount > 0) ? "培训中" : "待培训";
    }

    public Token Issue(User user)
    {
        foreach (var old in Tokens.Where(t => t.UserId == user.Id)) old.Replaced = true;
        return NewToken(user.Id);
    }

    Token NewToken(long userId)
    {
        var token = new Token
        {
            AccessToken = RandomNumberGenerator.GetHexString(32),
            RefreshToken = RandomNumberGenerator.GetHexString(32),
            ExpiresUtc = DateTime.UtcNow.AddSeconds(TokenSeconds),
            UserId = userId,
        };
        Tokens.Add(token);
        return token;
    }

    public Token Refresh(string refreshToken)
    {
        var token = Tokens.FirstOrDefault(t => t.RefreshToken == refreshToken && !t.Replaced && !t.Refreshed && t.ExpiresUtc > DateTime.UtcNow);
        if (token == null) return null;
        token.Refreshed = true;
        return NewToken(token.UserId);
    }

    /// <summary>The opaque key of a registration's certificate.</summary>
    public static string EncryptionId(Registration registration) =>
        Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("certificate:" + registration.Id)))[..24].ToLowerInvariant();

    /// <summary>Scores the saved answers of an exam against the correct flags and closes it.</summary>
    public void Score(Record record, Exam exam)
    {
        exam.Score = exam.Paper.Sum(q => exam.Answers.TryGetValue(q.Key, out var answer) && answer == q.Value.Correct ? q.Value.Score : 0);
        exam.End = DateTime.Now;
        record.SubmitCount++;
    }
}
