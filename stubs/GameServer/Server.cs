// Stand-in for the game's web server (the .php/.xml calls the game makes), written for running
// and testing the game here. State is kept in memory; contest rounds come from a small data file.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Xml;
using System.Xml.Linq;

namespace GameServer
{
	/// <summary>
	/// One contest round of the data file: "idRonda|idJuego|seconds|concursante|tablero".
	/// </summary>
	public class Round
	{
		public int Id, Game, Wait;
		public string Concursante, Tablero;
	}

	public class Server
	{
		class User
		{
			public string Id, Nick, Password, Mail = string.Empty;
		}

		record Result(string User, string Nick, string Mac, int Points, long Order);

		record Command(int Id, string Name, string Board, string Param);

		/// <summary>Tournament secret words (6 letters, one per day).</summary>
		static readonly string[] Words = { "camino", "planta", "musica", "pelota", "ciudad", "tomate", "verano", "bosque", "cabeza", "dinero" };

		public int Port { get; private set; }
		/// <summary>Rounds data file; null means rounds.txt beside the program.</summary>
		public string RoundsFile { get; set; }
		public bool NoContest { get; set; }
		/// <summary>How many next_game calls answer "NO" before the real answer.</summary>
		public int NextGameErrors { get; set; }
		/// <summary>"id#url#text#buttonText#percent#show" for marketing.php; null means no ad.</summary>
		public string Marketing { get; set; }
		/// <summary>File holding the "crc:" line; null means search for Resources/mensajes_es.txt.</summary>
		public string MessagesFile { get; set; }
		public TextWriter Log { get; set; } = Console.Out;
		public Func<DateTime> Now { get; set; } = () => DateTime.Now;

		readonly object gate = new object();
		TcpListener listener;
		readonly Dictionary<string, User> usersByNick = new Dictionary<string, User>(StringComparer.OrdinalIgnoreCase);
		readonly Dictionary<string, User> usersById = new Dictionary<string, User>();
		readonly Dictionary<string, Dictionary<string, Result>> torneos = new Dictionary<string, Dictionary<string, Result>>();
		readonly Dictionary<string, Dictionary<string, Result>> programas = new Dictionary<string, Dictionary<string, Result>>();
		readonly Dictionary<string, SortedSet<string>> installed = new Dictionary<string, SortedSet<string>>();
		readonly List<Command> commands = new List<Command>();
		readonly List<string> sent = new List<string>();
		List<Round> rounds = new List<Round>();
		int roundAt, nextUser = 1, nextCommand = 1, nextGameServed;
		long resultOrder;
		DateTime roundSince;
		bool roundAnnounced;

		public IReadOnlyList<string> Sent
		{
			get { lock (gate) { return sent.ToList(); } }
		}

		/// <summary>The idRonda now on, or 0 when no round is on.</summary>
		public int CurrentRoundId
		{
			get { lock (gate) { Round r = CurrentRound(); return r == null ? 0 : r.Id; } }
		}

		public void Start(int port)
		{
			LoadRounds();
			listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			Task.Run(AcceptLoop);
		}

		public void Stop() => listener?.Stop();

		/// <summary>
		/// Queues a studio command for fenlavia_getcommand.php and returns its id. "-" stands for an
		/// empty board or param. A reset drops the earlier commands, since the game starts again from
		/// id 0 after it.
		/// </summary>
		public int QueueCommand(string name, string board, string param)
		{
			lock (gate)
			{
				if (string.Equals(name, "reset", StringComparison.OrdinalIgnoreCase))
				{
					commands.Clear();
				}
				Command c = new Command(nextCommand++, name, board == "-" ? string.Empty : board ?? string.Empty, param == "-" ? string.Empty : param ?? string.Empty);
				commands.Add(c);
				Write(("QUEUED " + c.Id + " " + c.Name + " " + c.Board + " " + c.Param).TrimEnd());
				return c.Id;
			}
		}

		void LoadRounds()
		{
			string file = RoundsFile ?? Path.Combine(AppContext.BaseDirectory, "rounds.txt");
			rounds = new List<Round>();
			if (!File.Exists(file))
			{
				if (RoundsFile != null)
				{
					throw new FileNotFoundException("rounds file not found", file);
				}
				Write("no rounds file " + file + ": no contest round");
			}
			else
			{
				foreach (string raw in File.ReadAllLines(file))
				{
					string line = raw.Trim();
					if (line.Length == 0 || line.StartsWith("#"))
					{
						continue;
					}
					string[] p = line.Split('|', 5);
					if (p.Length < 5 || !int.TryParse(p[0], out int id) || !int.TryParse(p[1], out int game) || !int.TryParse(p[2], out int wait))
					{
						Write("rounds: skipped bad line: " + line);
						continue;
					}
					rounds.Add(new Round { Id = id, Game = game, Wait = wait, Concursante = p[3], Tablero = p[4] });
				}
			}
			roundAt = 0;
			roundSince = Now();
			roundAnnounced = false;
		}

		Round CurrentRound() => NoContest || roundAt >= rounds.Count ? null : rounds[roundAt];

		// ---------------------------------------------------------------- HTTP

		async Task AcceptLoop()
		{
			try
			{
				while (true)
				{
					TcpClient client = await listener.AcceptTcpClientAsync();
					_ = Task.Run(() => Serve(client));
				}
			}
			catch (Exception)
			{
				// Stopped.
			}
		}

		void Serve(TcpClient client)
		{
			using (client)
			{
				try
				{
					client.ReceiveTimeout = 10000;
					Stream stream = new BufferedStream(client.GetStream());
					string[] request = ReadLine(stream).Split(' ');
					if (request.Length < 2)
					{
						return;
					}
					Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					for (string h = ReadLine(stream); h.Length > 0; h = ReadLine(stream))
					{
						int colon = h.IndexOf(':');
						headers[colon < 0 ? h : h.Substring(0, colon).Trim()] = colon < 0 ? string.Empty : h.Substring(colon + 1).Trim();
					}
					headers.TryGetValue("Content-Length", out string length);
					byte[] body = new byte[int.TryParse(length, out int n) ? n : 0];
					if (body.Length > 0 && headers.TryGetValue("Expect", out string expect) && expect.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
					{
						stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
						stream.Flush();
					}
					for (int got = 0; got < body.Length && (n = stream.Read(body, got, body.Length - got)) > 0; got += n)
					{
					}

					int q = request[1].IndexOf('?');
					string path = q < 0 ? request[1] : request[1].Substring(0, q);
					NameValueCollection fields = HttpUtility.ParseQueryString(q < 0 ? string.Empty : request[1].Substring(q + 1));
					if (!headers.TryGetValue("Content-Type", out string type) || type.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase))
					{
						fields.Add(HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body)));
					}
					Write((request[0] + " " + path + " " + string.Join(" ", fields.AllKeys.Select(k => k + "=" + Escape(fields[k])))).TrimEnd());
					Reply reply;
					try
					{
						reply = Handle(path, fields);
					}
					catch (Exception e)
					{
						Write("error: " + e);
						reply = new Reply(500, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("error"));
					}
					string status = reply.Status == 200 ? "200 OK" : reply.Status == 404 ? "404 Not Found" : "500 Internal Server Error";
					stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: " + reply.Type + "\r\nContent-Length: " + reply.Body.Length + "\r\nConnection: close\r\n\r\n"));
					stream.Write(request[0] == "HEAD" ? Array.Empty<byte>() : reply.Body);
					stream.Flush();
				}
				catch (Exception e) when (e is IOException || e is SocketException)
				{
				}
			}
		}

		static string ReadLine(Stream stream)
		{
			StringBuilder line = new StringBuilder();
			for (int b = stream.ReadByte(); b >= 0 && b != '\n'; b = stream.ReadByte())
			{
				line.Append((char)b);
			}
			return line.ToString().TrimEnd('\r');
		}

		record Reply(int Status, string Type, byte[] Body);

		static Reply Text(string s)
		{
			return new Reply(200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(s));
		}

		static Reply Xml(XElement x)
		{
			return new Reply(200, "text/xml; charset=utf-8", Encoding.UTF8.GetBytes(x.ToString(SaveOptions.DisableFormatting)));
		}

		/// <summary>An XML document in ISO-8859-1 bytes (the game decodes these replies as Latin-1).</summary>
		static Reply Latin1Xml(XElement x)
		{
			MemoryStream ms = new MemoryStream();
			using (XmlWriter w = XmlWriter.Create(ms, new XmlWriterSettings { Encoding = Encoding.Latin1 }))
			{
				new XDocument(x).Save(w);
			}
			return new Reply(200, "text/xml; charset=iso-8859-1", ms.ToArray());
		}

		void Write(string line)
		{
			lock (Log)
			{
				Log.WriteLine(line);
				Log.Flush();
			}
		}

		static string Escape(string s) => (s ?? string.Empty).Replace("\r", "\\r").Replace("\n", "\\n");

		// ---------------------------------------------------------------- paths

		Reply Handle(string path, NameValueCollection f)
		{
			string[] segments = path.Split('/', StringSplitOptions.RemoveEmptyEntries);
			string last = segments.Length > 0 ? segments[^1].ToLowerInvariant() : string.Empty;
			string before = segments.Length > 1 ? segments[^2].ToLowerInvariant() : string.Empty;
			lock (gate)
			{
				switch (last)
				{
					case "fenlavia_next_game.php": return NextGame();
					case "marketing.php": return Text(HasMarketing() ? Marketing : "NO");
					case "fenlavia_alta2.php": return Register(f["nick"]);
					case "fenlavia_login.php": return Login(f["nick"], f["password"]);
					case "fenlavia_iforgot.php": return Forgot(f["mail"]);
					case "fenlavia_modify.php": return Modify(f["id"], f["nick"], f["password"], f["mail"]);
					case "fenlavia_sendresult_torneo2.php": return ResultTorneo(f);
					case "fenlavia_sendresult_programa.php": return ResultPrograma(f);
					case "fenlavia_getranking.php": return RankingTorneo(f);
					case "fenlavia_getrankingprograma.php": return RankingPrograma(f);
					case "fenlavia_getcommand.php": return GetCommands(f["idCommand"]);
					case "fenlavia_sendcommand.php": return SendCommand(f);
					case "promocode.php": return Text("NO");
					case "porcentaje_android.xml": return Latin1Xml(new XElement("porcentaje", new XAttribute("valor", AdPercentage())));
					case "marketing_android.xml": return Latin1Xml(Anuncio());
					case "startsession.php":
						if (before == "ws")
						{
							return StartSession(f["id_device"], f["id_juego"]);
						}
						break;
				}
			}
			return new Reply(404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("not found"));
		}

		static string Day(DateTime d) => d.ToString("yyyyMMdd", CultureInfo.InvariantCulture);

		static string Secs(double s) => ((long)Math.Ceiling(Math.Max(0, s))).ToString(CultureInfo.InvariantCulture);

		/// <summary>
		/// Today's tournament and programme are numbered by date (yyyyMMdd), so yesterday's ids are
		/// computable. The versions are the game's own (GlobalData), so it sees no newer build.
		/// </summary>
		Reply NextGame()
		{
			if (nextGameServed < NextGameErrors)
			{
				nextGameServed++;
				return Text("NO");
			}
			DateTime now = Now();
			double toMidnight = (now.Date.AddDays(1) - now).TotalSeconds;
			Round r = CurrentRound();
			XElement next = new XElement("next",
				new XAttribute("segundosHasta12", Secs(toMidnight)),
				new XAttribute("inicio", r != null ? "0" : Secs(toMidnight)),
				new XAttribute("idPrograma", Day(now)),
				new XAttribute("idTorneo", Day(now)),
				new XAttribute("version", 5),
				new XAttribute("versionSamsung", 4),
				new XAttribute("versionGoogle", 5),
				new XAttribute("idProgramaAnterior", Day(now.AddDays(-1))),
				new XAttribute("palabraTorneo", Words[(now.Date - new DateTime(2000, 1, 1)).Days % Words.Length]));
			if (r != null)
			{
				next.Add(new XAttribute("idRonda", r.Id),
					new XAttribute("final", roundAt == rounds.Count - 1 ? 1 : 0),
					new XAttribute("idJuego", r.Game),
					new XAttribute("segundosJuego", Secs(r.Wait - (now - roundSince).TotalSeconds)),
					new XAttribute("tablero", r.Tablero),
					new XAttribute("concursante", r.Concursante));
				roundAnnounced = true;
			}
			return Latin1Xml(next);
		}

		bool HasMarketing() => Marketing != null && Marketing.Split('#').Length >= 6;

		int AdPercentage() => HasMarketing() && int.TryParse(Marketing.Split('#')[4], out int p) ? p : 30;

		/// <summary>The big ad of AdsManager, from the --marketing ad; shown ("1") only when that says "show".</summary>
		XElement Anuncio()
		{
			string[] m = HasMarketing() ? Marketing.Split('#') : new[] { "0", string.Empty, string.Empty, string.Empty, "30", "0" };
			XElement ad = new XElement("anuncio", new XAttribute("id_anuncio", m[0]), new XAttribute("idJuego", m[0]),
				new XAttribute("tipo", "grande"), new XAttribute("show", m[5] == "show" ? "1" : "0"));
			foreach (string language in new[] { "spanish", "english" })
			{
				ad.Add(new XAttribute(language, m[2]), new XAttribute(language + "_Btn", m[3]),
					new XAttribute(language + "_Btnc", "No"), new XAttribute(language + "_url", m[1]));
			}
			return new XElement("anuncios", ad);
		}

		/// <summary>Installed games of a device: every game id that started a session on it, '#'-joined.</summary>
		Reply StartSession(string device, string game)
		{
			if (!installed.TryGetValue(device ?? string.Empty, out SortedSet<string> games))
			{
				installed[device ?? string.Empty] = games = new SortedSet<string>();
			}
			if (!string.IsNullOrEmpty(game))
			{
				games.Add(game);
			}
			return Text(string.Join("#", games));
		}

		// ---------------------------------------------------------------- users

		/// <summary>A new user's record is "idUser#password" (read by UserInfo.SetNewUser).</summary>
		Reply Register(string nick)
		{
			if (string.IsNullOrWhiteSpace(nick))
			{
				return Text("NO");
			}
			if (usersByNick.ContainsKey(nick))
			{
				return Text("EXISTE");
			}
			const string chars = "abcdefghjkmnpqrstuvwxyz23456789";
			User u = new User { Id = (nextUser++).ToString(CultureInfo.InvariantCulture), Nick = nick };
			u.Password = new string(Enumerable.Range(0, 6).Select(i => chars[Random.Shared.Next(chars.Length)]).ToArray());
			usersByNick[nick] = u;
			usersById[u.Id] = u;
			return Text(u.Id + "#" + u.Password);
		}

		/// <summary>"OK#idUser#mail"; a wrong password answers the user's mail alone (the game then
		/// offers to send the password there), or "NO" when there is no such user or no mail.</summary>
		Reply Login(string nick, string password)
		{
			if (nick != null && usersByNick.TryGetValue(nick, out User u))
			{
				if (u.Password == password)
				{
					return Text("OK#" + u.Id + "#" + u.Mail);
				}
				if (u.Mail.Length > 0)
				{
					return Text(u.Mail);
				}
			}
			return Text("NO");
		}

		Reply Forgot(string mail)
		{
			User u = usersById.Values.FirstOrDefault(x => x.Mail.Length > 0 && string.Equals(x.Mail, mail, StringComparison.OrdinalIgnoreCase));
			if (u == null)
			{
				return Text("NO");
			}
			Write("MAIL to " + u.Mail + ": user " + u.Nick + ", password " + u.Password);
			return Text("OK");
		}

		Reply Modify(string id, string nick, string password, string mail)
		{
			if (id == null || !usersById.TryGetValue(id, out User u))
			{
				return Text("NO");
			}
			if (!string.IsNullOrEmpty(nick) && usersByNick.TryGetValue(nick, out User other) && other != u)
			{
				return Text("EXISTE");
			}
			if (!string.IsNullOrEmpty(nick))
			{
				usersByNick.Remove(u.Nick);
				u.Nick = nick;
				usersByNick[nick] = u;
			}
			if (password != null)
			{
				u.Password = password;
			}
			if (mail != null)
			{
				u.Mail = mail;
			}
			return Text("OK");
		}

		// ---------------------------------------------------------------- results and rankings

		/// <summary>The game's checksum (DailyInfo.CalculateCRC) with the "crc" key of its messages file.</summary>
		bool CrcOk(NameValueCollection f, params string[] names)
		{
			string key = CrcKey();
			int crc = 0, k = 0;
			foreach (string name in names)
			{
				foreach (char c in f[name] ?? string.Empty)
				{
					crc += c + (key.Length > 0 ? key[k] : 0);
					if (++k >= key.Length)
					{
						k = 0;
					}
				}
			}
			bool ok = crc.ToString(CultureInfo.InvariantCulture) == (f["crc"] ?? string.Empty).Trim();
			if (!ok)
			{
				Write("bad crc: got " + f["crc"] + ", expected " + crc);
			}
			return ok;
		}

		/// <summary>
		/// The value of the "crc:" line, read as CWordsLoader reads it ('&' a newline, '*' a colon);
		/// "null" when there is none, as GlobalData.GetInterfaceValue answers for a missing key.
		/// </summary>
		string CrcKey()
		{
			string file = MessagesFile ?? FindMessages();
			if (file == null || !File.Exists(file))
			{
				return "null";
			}
			foreach (string line in File.ReadAllText(file).Split('\n'))
			{
				string[] kv = line.Split(':');
				if (kv[0] == "crc" && kv.Length > 1)
				{
					return kv[1].Replace("&", "\n").Replace("*", ":");
				}
			}
			return "null";
		}

		static string FindMessages()
		{
			foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
				{
					string file = Path.Combine(d.FullName, "Resources", "mensajes_es.txt");
					if (File.Exists(file))
					{
						return file;
					}
				}
			}
			return null;
		}

		static Dictionary<string, Result> Table(Dictionary<string, Dictionary<string, Result>> all, string id)
		{
			if (!all.TryGetValue(id, out Dictionary<string, Result> t))
			{
				all[id] = t = new Dictionary<string, Result>();
			}
			return t;
		}

		/// <summary>
		/// One user per device per tournament: another user's result from the same mac is refused with
		/// EXISTE; the same user posting again replaces their score.
		/// </summary>
		Reply ResultTorneo(NameValueCollection f)
		{
			if (!CrcOk(f, "nombre", "mac", "idTorneo", "idUsuario", "puntos") || !int.TryParse(f["puntos"], out int points) || string.IsNullOrEmpty(f["idUsuario"]))
			{
				return Text("NO");
			}
			Dictionary<string, Result> t = Table(torneos, f["idTorneo"] ?? string.Empty);
			string mac = f["mac"] ?? string.Empty;
			if (t.Values.Any(r => r.Mac == mac && r.User != f["idUsuario"]))
			{
				return Text("EXISTE");
			}
			t[f["idUsuario"]] = new Result(f["idUsuario"], f["nombre"], mac, points, resultOrder++);
			return Text("OK");
		}

		/// <summary>
		/// Keeps the contest score and moves the contest on: the first result posted after the current
		/// round was announced (by next_game) ends that round; repeated posts before the next
		/// announcement (the boards and their result screens both post) do not move it again.
		/// </summary>
		Reply ResultPrograma(NameValueCollection f)
		{
			if (!CrcOk(f, "nombre", "idPrograma", "idUsuario", "puntos") || !int.TryParse(f["puntos"], out int points) || string.IsNullOrEmpty(f["idUsuario"]))
			{
				return Text("NO");
			}
			Dictionary<string, Result> t = Table(programas, f["idPrograma"] ?? string.Empty);
			t[f["idUsuario"]] = new Result(f["idUsuario"], f["nombre"], string.Empty, points, resultOrder++);
			if (CurrentRound() != null && roundAnnounced)
			{
				roundAt++;
				roundSince = Now();
				roundAnnounced = false;
				Round r = CurrentRound();
				Write(r == null ? "ROUND contest over" : "ROUND now " + r.Id + " (game " + r.Game + ")");
			}
			return Text("OK");
		}

		/// <summary>ayer=1 asks for the day before idTorneo (yyyyMMdd).</summary>
		Reply RankingTorneo(NameValueCollection f)
		{
			if (!CrcOk(f, "idTorneo", "idUser", "ayer"))
			{
				return Text("NO");
			}
			string id = f["idTorneo"] ?? string.Empty;
			if (f["ayer"] == "1" && DateTime.TryParseExact(id, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime day))
			{
				id = Day(day.AddDays(-1));
			}
			return Ranking(torneos, id, f["idUser"]);
		}

		/// <summary>The game sends the programme id in the field "idTorneo" (CRankingScreen).</summary>
		Reply RankingPrograma(NameValueCollection f)
		{
			string field = f["idTorneo"] != null ? "idTorneo" : "idPrograma";
			if (!CrcOk(f, field, "idUser"))
			{
				return Text("NO");
			}
			return Ranking(programas, f[field], f["idUser"]);
		}

		/// <summary>
		/// &lt;ranking rank puntos&gt;&lt;user id nick puntos rank/&gt;...&lt;/ranking&gt;, best first, equal points
		/// sharing a rank; the root's rank/puntos are the asking user's, left out when they have none.
		/// </summary>
		static Reply Ranking(Dictionary<string, Dictionary<string, Result>> all, string id, string user)
		{
			XElement root = new XElement("ranking");
			List<Result> list = all.TryGetValue(id ?? string.Empty, out Dictionary<string, Result> t)
				? t.Values.OrderByDescending(r => r.Points).ThenBy(r => r.Order).ToList() : new List<Result>();
			int rank = 0;
			for (int i = 0; i < list.Count; i++)
			{
				if (i == 0 || list[i].Points != list[i - 1].Points)
				{
					rank = i + 1;
				}
				root.Add(new XElement("user", new XAttribute("id", list[i].User), new XAttribute("nick", list[i].Nick ?? string.Empty),
					new XAttribute("puntos", list[i].Points), new XAttribute("rank", rank)));
				if (list[i].User == user)
				{
					root.SetAttributeValue("rank", rank);
					root.SetAttributeValue("puntos", list[i].Points);
				}
			}
			return Xml(root);
		}

		// ---------------------------------------------------------------- studio commands

		/// <summary>The queued commands newer than idCommand; a game at 0 has nothing to reset.</summary>
		Reply GetCommands(string idCommand)
		{
			int.TryParse(idCommand, out int after);
			XElement root = new XElement("commands");
			foreach (Command c in commands.Where(c => c.Id > after && !(after == 0 && c.Name.Equals("reset", StringComparison.OrdinalIgnoreCase))))
			{
				root.Add(new XElement("command", new XAttribute("id", c.Id), new XAttribute("name", c.Name),
					new XAttribute("board", c.Board), new XAttribute("param", c.Param)));
			}
			return Xml(root);
		}

		Reply SendCommand(NameValueCollection f)
		{
			string line = (f["numJugador"] ?? string.Empty) + "\t" + Escape(f["texto"]) + "\t" + (f["OK"] ?? string.Empty);
			sent.Add(line);
			Write("SENT " + line);
			return Text("OK");
		}
	}
}
