// Stand-in for the user's hand on the phone: launches the app and reads the user's actions, one a
// line, printing the screen after each. TORDEVO_SERVER names the web server.
var server = Environment.GetEnvironmentVariable("TORDEVO_SERVER");
using var phone = new Phone.Phone(string.IsNullOrEmpty(server) ? "http://127.0.0.1:5080" : server, echo: true);
Console.WriteLine(phone.Launch());
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    Console.WriteLine(phone.Act(line));
}
