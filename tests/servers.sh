#!/usr/bin/env bash
# Installs and starts the mail servers the tests use, on this machine only: Dovecot (IMAP, 127.0.0.1:10143)
# and OpenSMTPD (SMTP, 127.0.0.1:10025, delivering into Dovecot over LMTP). Test user: test / test.
set -euo pipefail
if ! command -v dovecot >/dev/null || ! command -v smtpd >/dev/null; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq dovecot-imapd dovecot-lmtpd opensmtpd >/dev/null
fi
base=/tmp/drarinix-mail
pkill -x dovecot 2>/dev/null || true
pkill -x smtpd 2>/dev/null || true
while pgrep -x dovecot >/dev/null || pgrep -x smtpd >/dev/null; do sleep 0.2; done
rm -rf "$base"; mkdir -p "$base/run" "$base/mail"
chmod 755 "$base" "$base/mail"
echo "test:{PLAIN}test:$(id -u mail):$(id -g mail)::$base/mail/test" > "$base/users"
chown mail:mail "$base/mail"
cat > "$base/dovecot.conf" <<CONF
protocols = imap lmtp
listen = 127.0.0.1
base_dir = $base/run
state_dir = $base/run
log_path = $base/dovecot.log
ssl = no
disable_plaintext_auth = no
auth_mechanisms = plain login
auth_username_format = %Ln
first_valid_uid = 1
first_valid_gid = 1
mail_location = maildir:~/Maildir
passdb {
  driver = passwd-file
  args = $base/users
}
userdb {
  driver = passwd-file
  args = $base/users
}
service imap-login {
  inet_listener imap {
    address = 127.0.0.1
    port = 10143
  }
}
service lmtp {
  unix_listener lmtp {
    mode = 0666
  }
}
namespace inbox {
  inbox = yes
  mailbox Sent {
    special_use = \Sent
    auto = subscribe
  }
  mailbox Drafts {
    special_use = \Drafts
    auto = subscribe
  }
  mailbox Trash {
    special_use = \Trash
    auto = subscribe
  }
}
CONF
dovecot -c "$base/dovecot.conf"
cat > "$base/smtpd.conf" <<CONF
listen on 127.0.0.1 port 10025
table vusers file:$base/vusers
action "deliver" lmtp "$base/run/lmtp" rcpt-to virtual <vusers>
match from any for any action "deliver"
CONF
echo "@ mail" > "$base/vusers"
chmod 644 "$base/smtpd.conf" "$base/vusers"
smtpd -f "$base/smtpd.conf" || echo "servers: smtpd did not start" >&2
for i in $(seq 20); do (exec 3<>/dev/tcp/127.0.0.1/10143) 2>/dev/null && break; sleep 0.5; done
