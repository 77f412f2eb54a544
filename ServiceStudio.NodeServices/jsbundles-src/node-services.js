// Source of jsbundles/node-services-bundle.min.js, the node.js side of ServiceStudio.NodeServices
// (src/NodeWorker.cs starts it as `node jsbundles/node-services-bundle.min.js "<address>" <port>`).
// It dials back to the listener at <address>:<port>, writes one line to say it is ready, then answers
// each request line {"id", "cmd", ...} with one line {"id", "reply"}.
'use strict';

const net = require('net');
const readline = require('readline');
const acorn = require('acorn');

const [host, port] = process.argv.slice(2);

// The location of a JSON.parse error: node only gives it as "position N" in the message.
function jsonErrorLocation(code, error) {
    const match = /position (\d+)/.exec(error.message);
    const before = code.slice(0, match ? Number(match[1]) : code.length).split('\n');
    return { lineNumber: before.length, column: before[before.length - 1].length };
}

function syntaxCheck(message) {
    try {
        if (message.type === 'json') {
            JSON.parse(message.code);
        } else {
            acorn.parse(message.code, { ecmaVersion: message.version || 'latest' });
        }
        return { isValid: true, error: null };
    } catch (error) {
        if (!(error instanceof SyntaxError)) {
            throw error;
        }
        const location = message.type === 'json'
            ? jsonErrorLocation(message.code, error)
            : { lineNumber: error.loc.line, column: error.loc.column };
        return { isValid: false, error: { ...location, message: error.message } };
    }
}

const commands = {
    'echo': message => message.content,
    'syntax-check': syntaxCheck,
};

const socket = net.connect(Number(port), host, () => socket.write('ready\n'));
socket.setEncoding('utf8');
// The program that started this process holds the other end: when it goes, so does this process.
socket.on('close', () => process.exit(0));
socket.on('error', () => process.exit(1));

readline.createInterface({ input: socket, crlfDelay: Infinity }).on('line', line => {
    const message = JSON.parse(line);
    const command = commands[message.cmd];
    const reply = command ? command(message) : null;
    socket.write(JSON.stringify({ id: message.id, reply }) + '\n');
});
